/*
 * Holds one lazily built host for the plug-in's services. The first read of Instance registers
 * every service as a singleton, builds the host and starts it synchronously, which also starts the
 * hosted TalrodexPaymentProcessor. Instance and Dispose share one lock, and after Dispose the next
 * read of Instance builds and starts a fresh host.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Mollie.Api.Client;
using Mollie.Api.Client.Abstract;
using Mollie.Api.Framework.Authentication.Abstract;
using Resto.Front.Api.CloudApi.Client;
using Resto.Front.Api.LanvaRen.DAL;
using Resto.Front.Api.LanvaRen.PaymentProcessor;
using Resto.Front.Api.LanvaRen.PaymentService;
using Resto.Front.Api.LanvaRen.PaymentService.MolliePayment;
using TransportPaymentService = Resto.Front.Api.LanvaRen.PaymentService.TransportPayment.TransportPaymentService;
using Resto.Front.Api.LanvaRen.Services.Cfg;

namespace Resto.Front.Api.LanvaRen
{
    /// <summary>
    /// Builds the plug-in's services and runs them in a host: starting the host starts the payment
    /// processor, which registers TalrodexPay with the front; disposing the container stops it.
    /// </summary>
    internal sealed class DIContainer : IDisposable
    {
        /// <summary>
        /// Shared by Instance and Dispose, so creating the singleton and tearing it down cannot
        /// interleave.
        /// </summary>
        private static readonly object InstanceLock = new object();
        private static DIContainer _instance;

        private DIContainer()
        {
            ServiceHost = new HostBuilder()
                .ConfigureServices(services =>
                {
                    services.AddSingleton<SettingsService>();
                    services.AddSingleton<IStorage, Storage>();
                    services.AddSingleton<CloudApiClient>();
                    // The middleware first: it is the default service.
                    services.AddSingleton<IPaymentService, TransportPaymentService>();
                    // There are two IPaymentService registrations. Resolving
                    // IEnumerable<IPaymentService> yields both in this order, transport first,
                    // while resolving a single IPaymentService gives the last one registered, the
                    // Mollie service.
                    services.AddSingleton<IPaymentService, MolliePaymentService>();
                    services.AddSingleton<IConnectClient, ConnectClient>();
                    services.AddSingleton<IMollieSecretManager, SecretManager>();
                    services.AddSingleton<IPaymentClient, PaymentClient>();
                    services.AddSingleton<IRefundClient, RefundClient>();
                    services.AddSingleton<ITerminalClient, TerminalClient>();
                    services.AddSingleton<IPaymentServiceManager, PaymentServiceManager>();
                    services.AddHostedService<TalrodexPaymentProcessor>();
                })
                .Build();
            // Blocks until every hosted service has started. If that throws, the constructor
            // throws, _instance stays null, and the next Instance read tries again.
            ServiceHost.StartAsync().GetAwaiter().GetResult();
        }

        internal static DIContainer Instance
        {
            get
            {
                // The lock makes the null check and the creation one step, so concurrent first
                // callers all get the same container.
                lock (InstanceLock)
                    return _instance ??= new DIContainer();
            }
        }

        internal IHost ServiceHost { get; }

        public void Dispose()
        {
            lock (InstanceLock)
            {
                ServiceHost.StopAsync().GetAwaiter().GetResult();
                ServiceHost.Dispose();
                // Clears the field only while it still refers to this container, so disposing an
                // older container does not drop a newer one.
                if (_instance == this)
                    _instance = null;
            }
        }
    }
}
