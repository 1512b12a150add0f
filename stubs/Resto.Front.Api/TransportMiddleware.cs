// Stand-in for the transport payment middleware that the front's cloud client reaches: it keeps the
// terminals set up on it, the payments and their refunds, answers the routes the plug-in calls from
// what they send, and pushes each status change made at a terminal to the front's webhook operation.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Transport.PaymentService.Contracts.FrontPlugin.FromFront;
using ToFront = Transport.PaymentService.Contracts.FrontPlugin.ToFront;

namespace Resto.Front.Api.StandIn
{
    public sealed class TransportMiddleware
    {
        public const string WebhookService = "CloudApiIn";

        private readonly object _lock = new object();
        private readonly FrontStandIn _front;
        private readonly List<TerminalData> _terminals = new List<TerminalData>();
        private readonly Dictionary<Guid, PaymentRecord> _payments = new Dictionary<Guid, PaymentRecord>();
        private readonly Dictionary<string, RefundResponse> _refunds = new Dictionary<string, RefundResponse>();

        public TransportMiddleware(FrontStandIn front)
        {
            _front = front;
            Current = this;
        }

        /// <summary>
        /// The middleware that cloud clients reach: the one set up last.
        /// </summary>
        public static TransportMiddleware Current { get; private set; }

        /// <summary>
        /// CheckAlive answers alive while this is on.
        /// </summary>
        public bool IsAlive { get; set; } = true;

        /// <summary>
        /// While on, the acquirer turns new refunds down: they are created with the status "failed".
        /// </summary>
        public bool DeclineRefunds { get; set; }

        /// <summary>
        /// How many GetPaymentInfo requests asked for actualized data.
        /// </summary>
        public int ActualizeRequests { get; private set; }

        public void AddTerminal(string id, string description, string status = "active")
        {
            lock (_lock)
                _terminals.Add(new TerminalData(id, status, "Stand-in", "T1", "SN-" + id, description));
        }

        /// <summary>
        /// The payments created on the terminal, oldest first.
        /// </summary>
        public IReadOnlyList<Payment> PaymentsOn(string terminalId)
        {
            lock (_lock)
                return _payments.Values.Where(p => p.TerminalId == terminalId).Select(p => p.Payment).ToList();
        }

        /// <summary>
        /// How much of the payment has been refunded.
        /// </summary>
        public decimal RefundedOf(Guid paymentId)
        {
            lock (_lock)
                return _payments[paymentId].Refunded;
        }

        /// <summary>
        /// The customer acts at the terminal on its newest open payment (the one it shows): its status
        /// text becomes the given one (paid, failed, canceled, expired) and the change is pushed to the
        /// front's webhook.
        /// Returns false while the terminal has no open payment.
        /// </summary>
        public bool ActAtTerminal(string terminalId, string statusText)
        {
            Payment payment;
            lock (_lock)
            {
                var record = _payments.Values.LastOrDefault(p => p.TerminalId == terminalId && p.Payment.StatusText == "open");
                if (record == null)
                    return false;
                record.Payment = payment = WithStatus(record.Payment, statusText);
            }

            _front.InvokeExternalOperation(WebhookService, ToFront.RouteNames.PaymentsExternalWebhook,
                JsonConvert.SerializeObject(new GetPaymentResponse(payment)));
            return true;
        }

        internal string Handle(string route, string requestJson)
        {
            lock (_lock)
            {
                object reply;
                switch (route)
                {
                    case RouteNames.CheckAlive:
                        reply = new CheckAliveResponse(IsAlive, IsAlive ? null : "The payment provider is switched off.");
                        break;
                    case RouteNames.ListTerminals:
                        reply = new ListTerminalsResponse(_terminals.ToArray());
                        break;
                    case RouteNames.CreatePayment:
                        reply = CreatePayment(JsonConvert.DeserializeObject<CreatePaymentRequest>(requestJson));
                        break;
                    case RouteNames.GetPaymentInfo:
                        var paymentRequest = JsonConvert.DeserializeObject<GetPaymentRequest>(requestJson);
                        if (paymentRequest.Actualize == true)
                            ActualizeRequests++;
                        reply = new GetPaymentResponse(_payments.TryGetValue(paymentRequest.Id, out var found) ? found.Payment : null);
                        break;
                    case RouteNames.RefundPayment:
                        reply = Refund(JsonConvert.DeserializeObject<CreateRefundRequest>(requestJson));
                        break;
                    case RouteNames.GetRefundInfo:
                        var refundRequest = JsonConvert.DeserializeObject<GetRefundRequest>(requestJson);
                        reply = _refunds.TryGetValue(refundRequest.RefundExternalId, out var refund) ? refund : RefundError("Unknown refund.");
                        break;
                    default:
                        throw new InvalidOperationException($"Unknown route '{route}'.");
                }

                return JsonConvert.SerializeObject(reply);
            }
        }

        private CreatePaymentResponse CreatePayment(CreatePaymentRequest request)
        {
            if (_terminals.All(t => t.Id != request.PaymentTerminalId))
                return new CreatePaymentResponse(null, $"Unknown terminal '{request.PaymentTerminalId}'.");

            var id = Guid.NewGuid();
            var payment = new Payment(id, "tr_" + id.ToString("N").Substring(0, 10), Guid.Empty, Guid.Empty, null, request.OrderId,
                request.PaymentTypeId, Guid.Empty, null, PaymentStatus.New, request.PaymentPurpose, request.Amount, DateTime.UtcNow, "open");
            _payments.Add(id, new PaymentRecord { Payment = payment, TerminalId = request.PaymentTerminalId, Currency = request.Currency });
            return new CreatePaymentResponse(payment, null);
        }

        private RefundResponse Refund(CreateRefundRequest request)
        {
            if (!_payments.TryGetValue(request.PaymentId, out var record))
                return RefundError("Unknown payment.");

            var payment = record.Payment;
            if (payment.StatusText != "paid")
                return RefundError($"Payment {payment.ExternalId} is {payment.StatusText}, not paid.");

            var amount = request.Amount ?? payment.Amount - record.Refunded;
            if (amount <= 0 || amount > payment.Amount - record.Refunded)
                return RefundError($"Cannot refund {amount}: {payment.Amount - record.Refunded} is left of payment {payment.ExternalId}.");

            var status = DeclineRefunds ? "failed" : "refunded";
            if (!DeclineRefunds)
                record.Refunded += amount;

            var refund = new RefundResponse(true, "re_" + Guid.NewGuid().ToString("N").Substring(0, 10), payment.ExternalId,
                record.Refunded == payment.Amount ? PaymentStatus.Refund : payment.PaymentStatus, status, amount, request.Currency ?? record.Currency, null);
            _refunds.Add(refund.RefundExternalId, refund);
            return refund;
        }

        private static RefundResponse RefundError(string error) =>
            new RefundResponse(false, null, null, PaymentStatus.NotFound, null, null, null, error);

        private static Payment WithStatus(Payment p, string statusText) =>
            new Payment(p.Id, p.ExternalId, p.OrganizationId, p.TerminalGroupId ?? Guid.Empty, p.TerminalId, p.OrderId, p.PaymentTypeId,
                p.SettingId, p.IntegrationCode, ToStatus(statusText), p.Payload, p.Amount, DateTime.UtcNow, statusText);

        private static PaymentStatus ToStatus(string statusText)
        {
            switch (statusText)
            {
                case "paid": return PaymentStatus.Captured;
                case "failed": return PaymentStatus.Error;
                case "canceled":
                case "expired": return PaymentStatus.Cancelled;
                default: return PaymentStatus.New;
            }
        }

        private sealed class PaymentRecord
        {
            public Payment Payment;
            public string TerminalId;
            public string Currency;
            public decimal Refunded;
        }
    }
}
