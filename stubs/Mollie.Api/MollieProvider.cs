// Stand-in for the Mollie payment provider behind the client library: an in-memory provider with
// terminals, point-of-sale payments that stay open until the customer acts at the terminal, refunds,
// and access tokens issued for a non-empty refresh token.
using System;
using System.Collections.Generic;
using System.Linq;
using Mollie.Api.Client;
using Mollie.Api.Models;
using Mollie.Api.Models.Connect.Request;
using Mollie.Api.Models.Connect.Response;
using Mollie.Api.Models.Payment.Request;
using Mollie.Api.Models.Payment.Response;
using Mollie.Api.Models.Refund.Request;
using Mollie.Api.Models.Refund.Response;
using Mollie.Api.Models.Terminal.Response;

namespace Mollie.Api.StandIn
{
    public sealed class MollieProvider
    {
        private readonly object _lock = new object();
        private readonly HashSet<string> _tokens = new HashSet<string>();
        private readonly List<TerminalResponse> _terminals = new List<TerminalResponse>();
        private readonly List<PaymentResponse> _payments = new List<PaymentResponse>();
        private readonly List<RefundResponse> _refunds = new List<RefundResponse>();

        /// <summary>
        /// The provider that the clients reach.
        /// </summary>
        public static MollieProvider Current { get; set; } = new MollieProvider();

        public int TokenLifetimeSeconds { get; set; } = 3600;

        public int TokensIssued
        {
            get { lock (_lock) return _tokens.Count; }
        }

        public IReadOnlyList<PaymentResponse> Payments
        {
            get { lock (_lock) return _payments.ToList(); }
        }

        public void AddTerminal(string id, string description, string status = "active")
        {
            lock (_lock)
                _terminals.Add(new TerminalResponse { Id = id, Brand = "Stand-in", Model = "M1", SerialNumber = "SN-" + id, Description = description, Status = status });
        }

        /// <summary>
        /// The customer acts at the terminal on its newest open payment (the one it shows), whose status
        /// becomes the given one (paid, failed, canceled, expired). Returns false while the terminal has
        /// no open payment.
        /// </summary>
        public bool ActAtTerminal(string terminalId, string status)
        {
            lock (_lock)
            {
                var payment = _payments.LastOrDefault(p => p.TerminalId == terminalId && p.Status == "open");
                if (payment != null)
                    payment.Status = status;
                return payment != null;
            }
        }

        internal TokenResponse IssueToken(TokenRequest request)
        {
            // Any non-empty code yields a token here, whereas the real provider accepts only a
            // valid authorization code or refresh token.
            if (string.IsNullOrEmpty(request.Code))
                throw new MollieApiException("invalid_grant: no refresh token was given.");

            var token = "access_" + Guid.NewGuid().ToString("N");
            lock (_lock)
                _tokens.Add(token);
            return new TokenResponse { AccessToken = token, ExpiresIn = TokenLifetimeSeconds };
        }

        internal void Authorize(string token)
        {
            lock (_lock)
            {
                // Tokens never expire here, even though ExpiresIn reports TokenLifetimeSeconds.
                // Real access tokens stop working once that lifetime has passed.
                if (token == null || !_tokens.Contains(token))
                    throw new MollieApiException("401 Unauthorized: missing or unknown access token.");
            }
        }

        internal ListResponse<TerminalResponse> ListTerminals(string from, int? limit, string profileId)
        {
            lock (_lock)
            {
                // profileId is ignored here, whereas the API restricts the list to that profile's
                // terminals.
                var items = _terminals.SkipWhile(t => from != null && t.Id != from).Take(limit ?? int.MaxValue).ToList();
                return new ListResponse<TerminalResponse> { Items = items };
            }
        }

        internal PaymentResponse CreatePayment(PaymentRequest request)
        {
            lock (_lock)
            {
                var terminal = _terminals.FirstOrDefault(t => t.Id == request.TerminalId);
                // Only the pointofsale method is accepted here. The real API also takes other
                // payment methods that need no terminal.
                if (request.Method != "pointofsale" || terminal?.Status != "active")
                    throw new MollieApiException($"422: terminal '{request.TerminalId}' cannot take a {request.Method} payment.");
                if (request.Amount == null || request.Amount.Value <= 0)
                    throw new MollieApiException("422: the amount must be positive.");

                var payment = new PaymentResponse
                {
                    Id = "tr_" + Guid.NewGuid().ToString("N").Substring(0, 10),
                    Status = "open",
                    Amount = request.Amount,
                    Description = request.Description,
                    ProfileId = request.ProfileId,
                    TerminalId = request.TerminalId
                };
                _payments.Add(payment);
                return Copy(payment);
            }
        }

        internal PaymentResponse GetPayment(string paymentId)
        {
            lock (_lock)
                return Copy(FindPayment(paymentId));
        }

        internal RefundResponse CreateRefund(string paymentId, RefundRequest request)
        {
            lock (_lock)
            {
                var payment = FindPayment(paymentId);
                var left = payment.Amount.Value - _refunds.Where(r => r.PaymentId == paymentId).Sum(r => r.Amount.Value);
                if (payment.Status != "paid")
                    throw new MollieApiException($"422: payment {paymentId} is {payment.Status}, not paid.");
                if (request.Amount == null || request.Amount.Value <= 0 || request.Amount.Value > left)
                    throw new MollieApiException($"422: cannot refund {request.Amount?.Value}: {left} is left of payment {paymentId}.");

                // Refunds stay pending here because nothing moves them on, while real refunds
                // proceed to later statuses such as refunded.
                var refund = new RefundResponse { Id = "re_" + Guid.NewGuid().ToString("N").Substring(0, 10), PaymentId = paymentId, Status = "pending", Amount = request.Amount };
                _refunds.Add(refund);
                return refund;
            }
        }

        internal RefundResponse GetRefund(string paymentId, string refundId)
        {
            lock (_lock)
                return _refunds.FirstOrDefault(r => r.PaymentId == paymentId && r.Id == refundId)
                    ?? throw new MollieApiException($"404: no refund {refundId} of payment {paymentId}.");
        }

        private PaymentResponse FindPayment(string paymentId) =>
            _payments.FirstOrDefault(p => p.Id == paymentId) ?? throw new MollieApiException($"404: no payment {paymentId}.");

        private static PaymentResponse Copy(PaymentResponse p) => new PaymentResponse
        {
            Id = p.Id, Status = p.Status, Amount = p.Amount, Description = p.Description, ProfileId = p.ProfileId, TerminalId = p.TerminalId
        };
    }
}
