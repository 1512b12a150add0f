/*
 * These tests start the plug-in as the front would and drive its payment processor against
 * simulated middleware and Mollie services. Each test registers terminals on a simulated service,
 * pays or refunds by transaction id, and then checks what that service recorded. The plug-in,
 * processor, order and TalrodexPay payment type come from the shared base class. Tests that
 * dispose the plug-in either set it to null or replace it with a new instance.
 */
using System;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Resto.Front.Api.StandIn;
using Resto.Front.Api.LanvaRen.Properties;
using Transport.PaymentService.Contracts.FrontPlugin.FromFront;
using Xunit;

namespace Resto.Front.Api.LanvaRen.Tests
{
    /// <summary>
    /// What the front does with the plug-in, run as the front runs it.
    /// </summary>
    public class TalrodexPaymentPluginTests : PluginTest
    {
        [Fact]
        public void StartRegistersTalrodexPayAndTheWebhookFollowsCulturesAndDisposeUnregisters()
        {
            Assert.NotNull(Processor);
            // Starting the plug-in must both expose a processor and register the webhook operation
            // under the CloudApiIn name.
            Assert.True(Front.HasExternalOperation("CloudApiIn", "Payments_ExternalWebhook"));

            try
            {
                // Changing the front's culture must reach the current thread and the defaults used
                // for new threads, so all four are checked.
                Front.ChangeCulture(new CultureInfo("de-DE"));
                Assert.Equal("de-DE", CultureInfo.CurrentCulture.Name);
                Assert.Equal("de-DE", CultureInfo.CurrentUICulture.Name);
                Assert.Equal("de-DE", CultureInfo.DefaultThreadCurrentCulture.Name);
                Assert.Equal("de-DE", CultureInfo.DefaultThreadCurrentUICulture.Name);
            }
            finally
            {
                // Restoring invariant cultures and clearing the defaults keeps de-DE from leaking
                // into later tests on this thread or on new threads.
                CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = null;
            }

            // Dispose must unregister the processor, which is why Processor reads null afterward.
            Plugin.Dispose();
            Plugin = null;
            Assert.Null(Processor);
        }

        [Fact]
        public void PayThroughTheMiddleware()
        {
            Middleware.AddTerminal("t-1", "Bar");

            // The customer's action at terminal t-1 completes the payment, and the middleware
            // should record it as paid for 12.50 on this order.
            Pay(12.50m, Guid.NewGuid(), PaysAt("t-1"));

            var payment = Middleware.PaymentsOn("t-1").Single();
            Assert.Equal("paid", payment.StatusText);
            Assert.Equal(12.50m, payment.Amount);
            Assert.Equal(Order.Id, payment.OrderId);
        }

        [Fact]
        public void PayAndRefundThroughTheMollieFallbackWhenTheMiddlewareIsNotAlive()
        {
            // With the middleware reported dead, payments go to Mollie using the refresh token and
            // profile id placed in settings. The payment is later asserted to carry profile pfl_1.
            Middleware.IsAlive = false;
            Settings.Default["RefreshToken"] = "refresh-token";
            Settings.Default["ProfileId"] = "pfl_1";
            Mollie.AddTerminal("m-1", "Bar");
            // The inactive storage-room terminal sits beside the active one, and the payment is
            // expected on m-1, where the customer acts.
            Mollie.AddTerminal("m-2", "Storage room", "inactive");
            var transactionId = Guid.NewGuid();

            Pay(9.99m, transactionId, () => Mollie.ActAtTerminal("m-1", "paid"));
            Refund(9.99m, transactionId);

            var payment = Mollie.Payments.Single();
            Assert.Equal(("m-1", "paid", "EUR", 9.99m, "pfl_1"),
                (payment.TerminalId, payment.Status, payment.Amount.Currency, payment.Amount.Value, payment.ProfileId));
            // One token for both pay and refund shows the token obtained from the refresh token is
            // reused for the refund.
            Assert.Equal(1, Mollie.TokensIssued);
            // Nothing may reach the middleware when the fallback handles the payment.
            Assert.Empty(Middleware.PaymentsOn("m-1"));
        }

        [Fact]
        public void SilentPaymentChargesOnlyAnExternalItemNotYetProcessed()
        {
            Middleware.AddTerminal("t-1", "Bar");
            var silent = new PaymentDataContext("{\"SilentPay\":true}");
            // The SilentPay flag in the context makes the processor accept a silent payment.
            Assert.True(Processor.CanPaySilently(5m, Order.Id, TalrodexPay.Id, silent));

            // An item already processed externally must not create a terminal payment.
            Processor.PaySilently(5m, Order, new PaymentItem(TalrodexPay, isProcessedExternally: true), Guid.NewGuid(), null, null, null, silent);
            Assert.Empty(Middleware.PaymentsOn("t-1"));

            // WhileCustomerActs runs the terminal action alongside the blocking silent payment so
            // that it can complete.
            WhileCustomerActs(PaysAt("t-1"), () =>
                Processor.PaySilently(5m, Order, new PaymentItem(TalrodexPay), Guid.NewGuid(), null, null, null, silent));
            Assert.Equal("paid", Middleware.PaymentsOn("t-1").Single().StatusText);
        }

        [Fact]
        public void RefundFindsTheStoredPaymentByTransactionId()
        {
            Middleware.AddTerminal("t-1", "Bar");
            var first = Guid.NewGuid();
            var second = Guid.NewGuid();
            Pay(10m, first, PaysAt("t-1"));
            Pay(4m, second, PaysAt("t-1"));

            // Each refund type is used once: 10 goes back to the first payment and 4 to the
            // second. Full refunds on both prove each refund found its own stored payment.
            Refund(10m, first);
            Processor.ReturnPaymentSilently(4m, Order.Id, TalrodexPay.Id, second, null, null, null, new PaymentDataContext());

            Assert.All(Middleware.PaymentsOn("t-1"), p => Assert.Equal(p.Amount, Middleware.RefundedOf(p.Id)));
        }

        [Fact]
        public void ByDesignRefusalsAndNoOps()
        {
            Middleware.AddTerminal("t-1", "Bar");
            var context = new PaymentDataContext();

            // Only returning without an order is refused. The other calls complete without
            // touching a terminal, and preliminary editing is allowed.
            Assert.Throws<NotSupportedException>(() => Processor.ReturnPaymentWithoutOrder(1m, Order.Id, TalrodexPay.Id, null, null, null, Front));
            Processor.EmergencyCancelPayment(1m, Order.Id, TalrodexPay.Id, Guid.NewGuid(), null, null, null, Front, context);
            Processor.EmergencyCancelPaymentSilently(1m, Order.Id, TalrodexPay.Id, Guid.NewGuid(), null, null, null, context);
            Processor.OnPaymentAdded(Order, new PaymentItem(TalrodexPay), null, Front, null, Front, context);
            Processor.OnPaymentDeleting(Order, new PaymentItem(TalrodexPay), null, Front, null, Front, context);
            Processor.CollectData(Order.Id, TalrodexPay.Id, null, null, Front, context);
            Assert.True(Processor.OnPreliminaryPaymentEditing(Order, new PaymentItem(TalrodexPay), null, Front, null, Front, context));
            Assert.Empty(Middleware.PaymentsOn("t-1"));
        }

        [Fact]
        public void PaymentsAreFoundAfterARestartAndInitialCreateIsAppliedOnce()
        {
            Middleware.AddTerminal("t-1", "Bar");
            var transactionId = Guid.NewGuid();
            Pay(6m, transactionId, PaysAt("t-1"));
            // A new plug-in instance over the same data storage must still find the stored payment
            // to refund it.
            Plugin.Dispose();

            Plugin = new TalrodexPaymentPlugin();
            Refund(6m, transactionId);

            var database = Path.Combine(Front.GetDataStorageDirectoryPath(), "Resto.Front.Api.LanvaRen", "Resto.Front.Api.LanvaRen.sdf");
            using (var connection = new SQLiteConnection($"Data Source={database}"))
            {
                connection.Open();
                // ExecuteScalar gives the first row's MigrationId. The count, a 64-bit integer in
                // SQLite, proves two starts applied the initial migration only once.
                var history = new SQLiteCommand("SELECT MigrationId FROM __MigrationHistory", connection).ExecuteScalar();
                Assert.Equal("202507250927182_InitialCreate", history);
                Assert.Equal(1L, new SQLiteCommand("SELECT COUNT(*) FROM __MigrationHistory", connection).ExecuteScalar());
            }
        }

        [Fact]
        public void ContractsGoOverTheWireAsJsonWithTheStatusByName()
        {
            // Null fields are left empty while the status is Captured, so the round trip covers
            // both null and set values.
            var payment = new Payment(Guid.NewGuid(), "tr_1", Guid.NewGuid(), Guid.NewGuid(), null, Guid.NewGuid(), Guid.NewGuid(),
                Guid.NewGuid(), null, PaymentStatus.Captured, null, 12.5m, new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc), "paid");

            var json = JsonConvert.SerializeObject(new GetPaymentResponse(payment));
            var back = JsonConvert.DeserializeObject<GetPaymentResponse>(json).Payment;

            // The status must travel by enum name, not number, and the JSON must not contain
            // TerminalId at all.
            Assert.Contains("\"PaymentStatus\":\"Captured\"", json);
            Assert.DoesNotContain("TerminalId", json);
            Assert.Equal((payment.Id, payment.ExternalId, payment.OrderId, payment.PaymentStatus, payment.Amount, payment.UpdatedAt, payment.StatusText),
                (back.Id, back.ExternalId, back.OrderId, back.PaymentStatus, back.Amount, back.UpdatedAt, back.StatusText));
        }
    }
}
