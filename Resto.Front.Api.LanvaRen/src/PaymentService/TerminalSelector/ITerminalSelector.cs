/*
 * Chooses a terminal id from a list, either by asking the user or without asking.
 */
using System.Collections.Generic;
using Resto.Front.Api.LanvaRen.PaymentService.Models;

namespace Resto.Front.Api.LanvaRen.PaymentService.TerminalSelector
{
  internal interface ITerminalSelector
  {
    string GetFromUI(IEnumerable<MollieTerminalData> terminals);

    string GetTerminal(IEnumerable<MollieTerminalData> terminals);
  }
}
