using System;
using System.Linq;
using System.Threading;
using Mollie.Api.Client;
using Newtonsoft.Json;
using Resto.Front.Api.CloudApi.Client;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.LanvaRen.DAL;
using Resto.Front.Api.LanvaRen.PaymentService;
using Resto.Front.Api.LanvaRen.PaymentService.Models;
using Resto.Front.Api.LanvaRen.PaymentService.MolliePayment;
using TransportPaymentService = Resto.Front.Api.LanvaRen.PaymentService.TransportPayment.TransportPaymentService;
using Resto.Front.Api.LanvaRen.Properties;
using Resto.Front.Api.LanvaRen.Resources;
using Resto.Front.Api.LanvaRen.Services.Cfg;
using Resto.Front.Api.StandIn;
using Transport.PaymentService.Contracts.FrontPlugin.FromFront;
using Xunit;
using StoredPayment = Resto.Front.Api.LanvaRen.DAL.Models.Payment;

namespace Resto.Front.Api.LanvaRen.Tests
{
    public class PaymentOutcomeTests : PluginTest
    {
        [Theory]
        [InlineData("failed")]
        [InlineData("expired")]
        [InlineData("canceled")]
        public void AFailureStatusEndsThePayment(string status)
        {
            // Only one terminal is listed, so no chooser is needed.
            Middleware.AddTerminal("t-1", "Bar");

            // PaysAt retries until the plug-in has opened a payment on t-1, then gives it the
            // failure status; the payment must then fail with that status in its message.
            var error = Assert.Throws<PaymentActionFailedException>(() => Pay(3m, Guid.NewGuid(), PaysAt("t-1", status)));

            Assert.Equal(string.Format(ErrorMessages.PaymentStatusFailed, status), error.Message);
        }

        [Fact]
        public void APaymentNotPaidInTimeEndsInTimeout()
        {
            Middleware.AddTerminal("t-1", "Bar");
            // No customer acts here, so the payment stays open until the 1000 ms timeout, checked
            // every 500 ms as PluginTest sets.
            Settings.Default["PaymentTimeoutMs"] = 1000;

            var error = Assert.Throws<PaymentActionFailedException>(() => Pay(3m, Guid.NewGuid()));

            Assert.Equal(ErrorMessages.PaymentActionTimeout, error.Message);
            // The timeout ends the payment at the front only; the middleware still holds it as
            // open.
            Assert.Equal("open", Middleware.PaymentsOn("t-1").Single().StatusText);
        }
    }

    public class TerminalChoiceTests : PluginTest
    {
        /// <summary>
        /// Case one: t-2 is the default and is listed, so it is used even though the chooser answer
        /// -1 would close the popup. Case two: there is no default, so the cashier's answer 1 picks
        /// the second terminal added, t-2.
        /// </summary>
        [Theory]
        [InlineData("t-2", -1)]
        [InlineData("", 1)]
        public void TheDefaultTerminalWhenListedElseTheCashiersChoice(string defaultTerminalId, int chooserAnswer)
        {
            Middleware.AddTerminal("t-1", "Bar");
            Middleware.AddTerminal("t-2", "Terrace");
            Settings.Default.DefaultTerminalId = defaultTerminalId;
            Front.ChooserAnswer = chooserAnswer;

            Pay(3m, Guid.NewGuid(), PaysAt("t-2"));

            Assert.Equal("paid", Middleware.PaymentsOn("t-2").Single().StatusText);
            Assert.Empty(Middleware.PaymentsOn("t-1"));
        }

        /// <summary>
        /// With no terminal the payment fails at once. With two terminals and no default, the
        /// chooser answer stays at the -1 set in PluginTest, so the popup closes and no terminal is
        /// chosen.
        /// </summary>
        [Theory]
        [InlineData(0, nameof(ErrorMessages.NoTerminals))]
        [InlineData(2, nameof(ErrorMessages.TerminalNotSelected))]
        public void NoTerminalOrAClosedChooserEndsThePayment(int terminals, string message)
        {
            for (var i = 1; i <= terminals; i++)
                Middleware.AddTerminal("t-" + i, "Terminal " + i);

            var error = Assert.Throws<PaymentActionFailedException>(() => Pay(3m, Guid.NewGuid()));

            // Contains rather than Equal, since the failure message may carry more than the
            // resource text.
            Assert.Contains(ErrorMessages.ResourceManager.GetString(message), error.Message);
        }
    }

    public class ServiceChoiceTests : PluginTest
    {
        [Fact]
        public void ForcedDefaultServiceDownLeavesNoService()
        {
            // The middleware is down and the default service is forced, so there is no fall back
            // to Mollie even though a refresh token and a Mollie terminal are there.
            Middleware.IsAlive = false;
            Settings.Default["ForcedDefaultPaymentService"] = true;
            Settings.Default["RefreshToken"] = "refresh-token";
            Mollie.AddTerminal("m-1", "Bar");

            var error = Assert.Throws<PaymentActionFailedException>(() => Pay(3m, Guid.NewGuid()));

            Assert.Equal(ErrorMessages.PaymentServiceUnavailable, error.Message);
            Assert.Empty(Mollie.Payments);
        }

        [Theory]
        [InlineData(true, "t-1")]
        [InlineData(false, "m-1")]
        public void ThePreferredDefaultServiceComesFirst(bool preferDefault, string terminalId)
        {
            Settings.Default["PreferDefaultPaymentService"] = preferDefault;
            Settings.Default["RefreshToken"] = "refresh-token";
            Middleware.AddTerminal("t-1", "Bar");
            Mollie.AddTerminal("m-1", "Bar");
            // The manager is built directly, with Mollie listed ahead of the transport service, so
            // the order in which the services are tried comes from PreferDefaultPaymentService and
            // not from the array.
            var settings = new SettingsService();
            var secrets = new SecretManager(new ConnectClient(), settings);
            var services = new IPaymentService[]
            {
                new MolliePaymentService(new PaymentClient(secrets), new RefundClient(secrets), new TerminalClient(secrets), settings),
                new TransportPaymentService(settings, new CloudApiClient())
            };

            var terminals = new PaymentServiceManager(services, settings, new Storage()).GetTerminals();

            // Only one service's terminals come back: true gives the transport service's t-1,
            // false gives Mollie's m-1.
            Assert.Equal(terminalId, terminals.Single().Id);
        }
    }

    public class RefundErrorTests : PluginTest
    {
        [Fact]
        public void AnUnknownOrderIsNotRefunded()
        {
            // This order id was never added to the front, so the front finds no order for it.
            var orderId = Guid.NewGuid();

            var error = Assert.Throws<PaymentActionFailedException>(() => Refund(1m, Guid.NewGuid(), orderId));

            Assert.Equal(string.Format(ErrorMessages.ReturnFailedOrderMissing, orderId), error.Message);
        }

        [Fact]
        public void AnUnknownTransactionIsNotRefunded()
        {
            // The order is known but nothing was ever paid under this transaction.
            var transactionId = Guid.NewGuid();

            var error = Assert.Throws<PaymentActionFailedException>(() => Refund(1m, transactionId));

            Assert.Equal(string.Format(ErrorMessages.ReturnFailedPaymentId, transactionId), error.Message);
        }

        [Fact]
        public void AFailedRefundEndsInItsStatus()
        {
            Middleware.AddTerminal("t-1", "Bar");
            var transactionId = Guid.NewGuid();
            Pay(3m, transactionId, PaysAt("t-1"));
            // Turned on only after the payment, so the payment succeeds and the refund is then
            // created with the status "failed", which the error message must carry.
            Middleware.DeclineRefunds = true;

            var error = Assert.Throws<PaymentActionFailedException>(() => Refund(3m, transactionId));

            Assert.Equal(string.Format(ErrorMessages.RefundFailed, "failed"), error.Message);
        }
    }

    public class SilentPaymentTests : PluginTest
    {
        [Theory]
        [InlineData("none", "{\"SilentPay\":true}")]
        [InlineData("unknown", "{\"SilentPay\":true}")]
        [InlineData("known", null)]
        [InlineData("known", "{\"SilentPay\":false}")]
        [InlineData("known", "not json")]
        public void CannotPaySilentlyWithoutAnOrderOrSilentPayInTheCustomData(string order, string customData)
        {
            // "none" gives no order id, "unknown" gives an id the front does not know, and "known"
            // gives the test's order. The known-order cases have no data, SilentPay false, or text
            // that is not JSON.
            var orderId = order == "none" ? (Guid?)null : order == "unknown" ? Guid.NewGuid() : Order.Id;

            Assert.False(Processor.CanPaySilently(3m, orderId, TalrodexPay.Id, new PaymentDataContext(customData)));
        }
    }

    public class MollieFallbackTests : PluginTest
    {
        public MollieFallbackTests()
        {
            // With the middleware down, payments fall back to Mollie and its terminal m-1.
            Middleware.IsAlive = false;
            Mollie.AddTerminal("m-1", "Bar");
        }

        [Fact]
        public void WithoutARefreshTokenThePaymentFails()
        {
            // Settings are reloaded after each test, so no refresh token is set here, and the
            // payment fails before Mollie gets any payment.
            Assert.Throws<PaymentActionFailedException>(() => Pay(3m, Guid.NewGuid()));
            Assert.Empty(Mollie.Payments);
        }

        [Fact]
        public void AnExpiredTokenIsFetchedAgain()
        {
            Settings.Default["RefreshToken"] = "refresh-token";
            // A lifetime of 0 makes each token expire at once, so more than one issued token shows
            // the plug-in fetched a new one.
            Mollie.TokenLifetimeSeconds = 0;

            Pay(3m, Guid.NewGuid(), () => Mollie.ActAtTerminal("m-1", "paid"));

            Assert.True(Mollie.TokensIssued > 1);
        }
    }

    public class TransportStatusTests : PluginTest
    {
        private readonly TransportPaymentService _service;
        private readonly CreatedPaymentData _payment;

        public TransportStatusTests()
        {
            // Made after the plug-in's own service, so the webhook reaches this one.
            _service = new TransportPaymentService(new SettingsService(), new CloudApiClient());
            Middleware.AddTerminal("t-1", "Bar");
            // The payment is opened on t-1 through this service directly, not through the front,
            // and stays open.
            _payment = _service.Pay(new PaymentData(3m, "Order 7", Order.Id, TalrodexPay.Id), "t-1");
        }

        [Fact]
        public void APushedStatusIsTakenOnceBeforePolling()
        {
            var open = Middleware.PaymentsOn("t-1").Single();
            // A captured copy with the status "paid" is pushed as the webhook would be. The
            // middleware's record is not changed, unlike ActAtTerminal.
            var pushed = new Payment(open.Id, open.ExternalId, Guid.Empty, Guid.Empty, null, open.OrderId, open.PaymentTypeId, Guid.Empty, null,
                PaymentStatus.Captured, null, open.Amount, DateTime.UtcNow, "paid");
            // The service and operation names are the ones the middleware pushes to.
            Front.InvokeExternalOperation("CloudApiIn", "Payments_ExternalWebhook", JsonConvert.SerializeObject(new GetPaymentResponse(pushed)));

            Assert.Equal("paid", _service.GetPaymentStatus(_payment));
            // The pushed status is used once; the next call polls the middleware, which still
            // holds the payment as open.
            Assert.Equal("open", _service.GetPaymentStatus(_payment));
        }

        [Fact]
        public void OneActualizeRequestAfterTheThreshold()
        {
            // The first check comes before the threshold, so it asks for no actualized data.
            _service.GetPaymentStatus(_payment);
            Assert.Equal(0, Middleware.ActualizeRequests);

            // Sleeps just over ten seconds, so the threshold has passed before the next two
            // checks.
            Thread.Sleep(10100);
            _service.GetPaymentStatus(_payment);
            _service.GetPaymentStatus(_payment);

            // Of the two checks after the threshold, only one asks for actualized data.
            Assert.Equal(1, Middleware.ActualizeRequests);
        }
    }

    public class SettingsAndStorageTests : PluginTest
    {
        /// <summary>
        /// 100 is raised to 500, 5000 is lowered to 2000, and 1200 is within bounds and kept.
        /// </summary>
        [Theory]
        [InlineData(100, 500)]
        [InlineData(5000, 2000)]
        [InlineData(1200, 1200)]
        public void TheStatusCheckIntervalIsKeptWithinItsBounds(int configured, int used)
        {
            Settings.Default["PaymentStatusCheckIntervalMs"] = configured;

            Assert.Equal(used, new SettingsService().PaymentStatusCheckIntervalMs);
        }

        [Fact]
        public void SavingAgainUpdatesTheSameRowAndValuesComeBackAsStored()
        {
            var storage = new Storage();
            var payment = new StoredPayment { OrderId = Guid.NewGuid(), TransactionId = Guid.NewGuid(), PaymentId = "tr_1" };
            // This first save inserts the row, and the id read next is the one the save gave the
            // payment.
            storage.SaveOrUpdate(payment);
            var id = payment.Id;
            var first = storage.GetPaymentByTransactionId(payment.TransactionId);
            // Values never set come back as null, null and false.
            Assert.Equal(((Guid?)null, (string)null, false), (first.InternalId, first.PaymentStatus, first.IsSuccess));

            payment.InternalId = Guid.NewGuid();
            payment.PaymentStatus = "paid";
            payment.IsSuccess = true;
            // Saving the same object again must update its row, not add another.
            storage.SaveOrUpdate(payment);

            var stored = storage.GetPaymentByTransactionId(payment.TransactionId);
            Assert.Equal((id, payment.OrderId, payment.InternalId, "tr_1", "paid", true),
                (stored.Id, stored.OrderId, stored.InternalId, stored.PaymentId, stored.PaymentStatus, stored.IsSuccess));
            // A new context counts rows in the database itself, and exactly one row must hold the
            // transaction.
            using (var context = new PluginDbContext())
                Assert.Equal(1, context.Payments.Count(p => p.TransactionId == payment.TransactionId));
        }
    }
}
