/*
 * Picks the terminal id for a payment from the terminals it is given. The configured default wins
 * when it is in the list. Otherwise a single terminal is used directly, and two or more are
 * offered to the user in a chooser popup. The list is enumerated several times, so the caller
 * should pass a materialized collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.LanvaRen.Extensions;
using Resto.Front.Api.LanvaRen.PaymentService.Models;
using Resto.Front.Api.LanvaRen.Resources;
using Resto.Front.Api.LanvaRen.Services.Cfg;
using Resto.Front.Api.UI;

namespace Resto.Front.Api.LanvaRen.PaymentService.TerminalSelector;

internal class TerminalUISelector : ITerminalSelector
{
    private readonly IViewManager viewManager;
    
    public TerminalUISelector(IViewManager viewManager)
    {
        this.viewManager = viewManager;
    }

    public string GetTerminal(IEnumerable<MollieTerminalData> terminals)
    {
        PluginLog.StartMethod(PluginContext.Log);
        
        // The default is matched against terminal ids. It only takes effect when the service
        // currently reports it, and an empty list never matches.
        if (terminals.Select(t => t.Id).Contains(SettingsService.DefaultTerminalId))
        {
            return SettingsService.DefaultTerminalId;
        }
        
        // The count decides the path. With 0 terminals an exception is thrown, with 1 that
        // terminal's id is returned, and with 3 the popup lists three descriptions.
        var terminalId = terminals.Count() switch
                         {
                             0 => throw new ArgumentException(ErrorMessages.NoTerminals),
                             1 => terminals.FirstOrDefault().Id,
                             _ => GetFromUI(terminals),
                         };
        PluginLog.FinishMethod(PluginContext.Log);
        return terminalId;
    }
    
    public string GetFromUI(IEnumerable<MollieTerminalData> terminals)
    {
        PluginLog.StartMethod(PluginContext.Log);
        // Descriptions are listed in the same order as the terminals. This lets the chosen index
        // map straight back to a terminal.
        var selectedIndex = viewManager.ShowChooserPopup(
            Language.SelectTerminal,
            new List<string>(terminals.Select(t => t.Description)));
        // A negative index means no entry was chosen. This becomes an exception rather than a
        // fallback terminal.
        if (selectedIndex < 0)
        {
            throw new ArgumentException(ErrorMessages.TerminalNotSelected);
        }

        PluginLog.FinishMethod(PluginContext.Log);
        // ElementAt re-walks the same sequence, so the index lines up with the description list
        // built above.
        return terminals.ElementAt(selectedIndex).Id;
    }
}
