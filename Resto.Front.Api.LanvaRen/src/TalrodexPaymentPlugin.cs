using System;
using System.Reactive.Disposables;
using Resto.Front.Api.LanvaRen.Extensions;

namespace Resto.Front.Api.LanvaRen
{
    /// <summary>
    /// The plug-in's start: the front creates it when it loads the plug-in and disposes it at unload.
    /// </summary>
    public sealed class TalrodexPaymentPlugin : IDisposable
    {
        private readonly CompositeDisposable _subscriptions = new CompositeDisposable();

        public TalrodexPaymentPlugin()
        {
            PluginContext.Log.DebugInfo("TalrodexPay plug-in started");
            SubscriptionExtension.Subscribe(_subscriptions);
        }

        public void Dispose()
        {
            SubscriptionExtension.Unsubscribe(_subscriptions);
            PluginContext.Log.DebugInfo("TalrodexPay plug-in stopped");
        }
    }
}
