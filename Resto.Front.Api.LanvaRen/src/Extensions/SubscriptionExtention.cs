/*
 * Ties the plugin's lifetime to one CompositeDisposable. Subscribe adds the DI container, a
 * culture-change subscription and a payment-system registration to it. Unsubscribe disposes the
 * composite, which releases all three together. Culture changes are applied to the current thread
 * and also as the default for new threads.
 */
using System;
using System.Reactive.Disposables;
using Microsoft.Extensions.DependencyInjection;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;

namespace Resto.Front.Api.LanvaRen.Extensions
{
	
	internal static class SubscriptionExtention
    {
        internal static void Subscribe(this CompositeDisposable subscriptions)
        {
			// The container is added to the composite so that disposing the composite disposes it
			// too.
			subscriptions.Add(DIContainer.Instance);

            // The handler receives the old and new culture pair; the new culture is applied as both
            // the formatting and the UI culture.
            subscriptions.Add(notificationService.CurrentCultureChanged.Subscribe(xc => ReinitializeCultureSubscribe(xc.newCulture, xc.newCulture)));

            var provider = DIContainer.Instance.ServiceHost.Services;
            // The processor is resolved from the container's services, and the returned
            // registration is kept in the composite so it is disposed with the rest.
            subscriptions.Add(PluginContext.Operations.RegisterPaymentSystem(provider.GetService<IPaymentProcessor>(), false, default(FiscalPaymentTypeGroup)));
		}

        /// <summary>
        /// These are read once when the class initializes, so PluginContext must be ready before
        /// Subscribe first runs.
        /// </summary>
        private static readonly IOperationService operationService = PluginContext.Operations;
        private static readonly INotificationService notificationService = PluginContext.Notifications;

        private static void ReinitializeCultureSubscribe(System.Globalization.CultureInfo culture = null, System.Globalization.CultureInfo uiCulture = null)
        {
            // Host terminal settings are used only when both cultures are null; from the change
            // handler, that happens only when the new culture is null.
            if (culture == null && uiCulture == null)
            {
                var hostTerminalSettings = operationService.GetHostTerminalSettings();
                culture = hostTerminalSettings.Culture;
                uiCulture = hostTerminalSettings.UICulture;
            }
            System.Globalization.CultureInfo.CurrentCulture = culture;
            System.Globalization.CultureInfo.CurrentUICulture = uiCulture;

			// Setting the defaults makes threads started later use the same cultures, not only the
			// current thread.
			System.Globalization.CultureInfo.DefaultThreadCurrentCulture = culture;
			System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = uiCulture;
		}
		
        internal static void Unsubscribe(this CompositeDisposable subscriptions)
        {
            subscriptions?.Dispose();
        }
    }
}
