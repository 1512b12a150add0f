using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Mollie.Api.StandIn;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.LanvaRen.Properties;
using Resto.Front.Api.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Resto.Front.Api.LanvaRen.Tests
{
    /// <summary>
    /// The front as it runs the plug-in: one front for the whole run (the plug-in keeps its services and
    /// data folder for the process), a fresh middleware and Mollie provider, and the plug-in loaded, for each test.
    /// </summary>
    public abstract class PluginTest : IDisposable
    {
        protected static readonly FrontStandIn Front = CreateFront();
        protected static readonly IPaymentType TalrodexPay = Front.AddPaymentType("TalrodexPay");

        protected readonly TransportMiddleware Middleware = new TransportMiddleware(Front);
        protected readonly MollieProvider Mollie = MollieProvider.Current = new MollieProvider();
        protected readonly IOrder Order = Front.AddOrder(7);
        protected TalrodexPaymentPlugin Plugin;

        protected PluginTest()
        {
            Settings.Default["PaymentStatusCheckIntervalMs"] = 500;
            Front.ChooserAnswer = -1;
            Plugin = new TalrodexPaymentPlugin();
        }

        protected static IPaymentProcessor Processor => Front.GetPaymentSystem("TalrodexPay");

        private static FrontStandIn CreateFront()
        {
            var front = new FrontStandIn(Path.Combine(Path.GetTempPath(), "talrodexpay-tests-" + Guid.NewGuid().ToString("N")));
            front.SetPluginContext();
            return front;
        }

        /// <summary>
        /// Runs the front's action while the customer tries to act at the terminal until it can.
        /// </summary>
        protected static void WhileCustomerActs(Func<bool> customer, Action action)
        {
            var acting = Task.Run(() =>
            {
                for (var tries = 0; customer != null && !customer() && tries < 100; tries++)
                    Thread.Sleep(50);
            });
            try
            {
                action();
            }
            finally
            {
                acting.GetAwaiter().GetResult();
            }
        }

        protected void Pay(decimal sum, Guid transactionId, Func<bool> customer = null) =>
            WhileCustomerActs(customer, () =>
                Processor.Pay(sum, Order, new PaymentItem(TalrodexPay), transactionId, null, null, Front, null, Front, new PaymentDataContext()));

        protected Func<bool> PaysAt(string terminalId, string status = "paid") => () => Middleware.ActAtTerminal(terminalId, status);

        protected void Refund(decimal sum, Guid transactionId, Guid? orderId = null) =>
            Processor.ReturnPayment(sum, orderId ?? Order.Id, TalrodexPay.Id, transactionId, null, null, null, Front, new PaymentDataContext());

        public void Dispose()
        {
            Plugin?.Dispose();
            Settings.Default.Reload();
        }
    }
}
