/*
 * Attaches the plugin's subscriptions to a stack of disposables and tears them down in reverse
 * order. Subscribe pushes the DI container, a culture-change handler and the payment system
 * registration. Unsubscribe pops until the stack is empty, so the registration is disposed first
 * and the container last. The static fields read PluginContext when the class is first used, so
 * PluginContext must be ready by then.
 */
using System.Collections.Generic;
using System;
using System.Globalization;
using Microsoft.Extensions.DependencyInjection;

namespace Resto.Front.Api.LanvaRen.Extentions
{
    using Data.Organization;

    internal static class SubscriptionExtention
    {
        private static readonly IOperationService operationService = PluginContext.Operations;
        private static readonly INotificationService notificationService = PluginContext.Notifications;

        internal static void Subscribe(this Stack<IDisposable> subscriptions)
        {
            subscriptions.Push(DIContainer.Instance);
            // The event's new culture is passed for both arguments, so UI culture always follows
            // it.
            subscriptions.Push(notificationService.CurrentCultureChanged.Subscribe(xc => ReinitializeCultureSubscribe(xc.newCulture, xc.newCulture)));
            var svcProvider = DIContainer.Instance.ServiceHost.Services;
            // The processor is resolved from the container pushed above; GetService returns null
            // if none is registered.
            subscriptions.Push(
                PluginContext.Operations.RegisterPaymentSystem(svcProvider.GetService<IPaymentProcessor>(),
                    false,
                    Data.Payments.FiscalPaymentTypeGroup.Cash));
        }

        private static void ReinitializeCultureSubscribe(CultureInfo culture = null, CultureInfo uiCulture = null)
        {
            // Terminal settings are read only when both arguments are null.
            if (culture == null && uiCulture == null)
            {
                var terminalSettings = operationService.GetHostTerminalSettings();
                culture = terminalSettings.Culture;
                uiCulture = terminalSettings.UICulture;
            }

            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = uiCulture;
            // Setting the defaults as well makes threads started later use the same cultures.
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = uiCulture;
        }

        internal static void Unsubscribe(this Stack<IDisposable> subscriptions)
        {
            while (subscriptions.Count > 0) subscriptions.Pop().Dispose();
        }
    }
}
