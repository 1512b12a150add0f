// Stand-in for the Mollie client library's clients: the interfaces the TalrodexPay plug-in calls and
// client classes that send each call to the in-memory provider (MollieProvider.cs), every call but
// the token request authorized with a bearer token from the secret manager.
using System;
using System.Threading.Tasks;
using Mollie.Api.Client.Abstract;
using Mollie.Api.Framework.Authentication.Abstract;
using Mollie.Api.Models;
using Mollie.Api.Models.Connect.Request;
using Mollie.Api.Models.Connect.Response;
using Mollie.Api.Models.Payment.Request;
using Mollie.Api.Models.Payment.Response;
using Mollie.Api.Models.Refund.Request;
using Mollie.Api.Models.Refund.Response;
using Mollie.Api.Models.Terminal.Response;
using Mollie.Api.StandIn;

namespace Mollie.Api.Framework.Authentication.Abstract
{
    public interface IMollieSecretManager
    {
        string GetBearerToken();
    }
}

namespace Mollie.Api.Client.Abstract
{
    public interface IPaymentClient
    {
        Task<PaymentResponse> CreatePaymentAsync(PaymentRequest paymentRequest, bool includeQrCode = false);
        Task<PaymentResponse> GetPaymentAsync(string paymentId, bool testmode = false);
    }

    public interface IRefundClient
    {
        Task<RefundResponse> CreatePaymentRefundAsync(string paymentId, RefundRequest refundRequest);
        Task<RefundResponse> GetPaymentRefundAsync(string paymentId, string refundId, bool testmode = false);
    }

    public interface ITerminalClient
    {
        Task<ListResponse<TerminalResponse>> GetTerminalListAsync(string from = null, int? limit = null, string profileId = null, bool testmode = false);
    }

    public interface IConnectClient
    {
        Task<TokenResponse> GetAccessTokenAsync(TokenRequest request);
    }
}

namespace Mollie.Api.Client
{
    public class MollieApiException : Exception
    {
        public MollieApiException(string message) : base(message)
        {
        }
    }

    public abstract class AuthorizedClient
    {
        private readonly IMollieSecretManager _secretManager;

        protected AuthorizedClient(IMollieSecretManager secretManager)
        {
            _secretManager = secretManager;
        }

        protected Task<T> Send<T>(Func<MollieProvider, T> call) => Task.Run(() =>
        {
            var provider = MollieProvider.Current;
            provider.Authorize(_secretManager.GetBearerToken());
            return call(provider);
        });
    }

    public class PaymentClient : AuthorizedClient, IPaymentClient
    {
        public PaymentClient(IMollieSecretManager secretManager) : base(secretManager)
        {
        }

        /// <summary>
        /// includeQrCode is ignored, so no QR code details come back. The Mollie library instead
        /// asks the API to include them when it is true.
        /// </summary>
        public Task<PaymentResponse> CreatePaymentAsync(PaymentRequest paymentRequest, bool includeQrCode = false) =>
            Send(p => p.CreatePayment(paymentRequest));

        /// <summary>
        /// testmode is ignored here and in the refund and terminal calls below. The Mollie library
        /// sends it to the API as a request parameter.
        /// </summary>
        public Task<PaymentResponse> GetPaymentAsync(string paymentId, bool testmode = false) =>
            Send(p => p.GetPayment(paymentId));
    }

    public class RefundClient : AuthorizedClient, IRefundClient
    {
        public RefundClient(IMollieSecretManager secretManager) : base(secretManager)
        {
        }

        public Task<RefundResponse> CreatePaymentRefundAsync(string paymentId, RefundRequest refundRequest) =>
            Send(p => p.CreateRefund(paymentId, refundRequest));

        public Task<RefundResponse> GetPaymentRefundAsync(string paymentId, string refundId, bool testmode = false) =>
            Send(p => p.GetRefund(paymentId, refundId));
    }

    public class TerminalClient : AuthorizedClient, ITerminalClient
    {
        public TerminalClient(IMollieSecretManager secretManager) : base(secretManager)
        {
        }

        public Task<ListResponse<TerminalResponse>> GetTerminalListAsync(string from = null, int? limit = null, string profileId = null, bool testmode = false) =>
            Send(p => p.ListTerminals(from, limit, profileId));
    }

    public class ConnectClient : IConnectClient
    {
        public Task<TokenResponse> GetAccessTokenAsync(TokenRequest request) =>
            Task.Run(() => MollieProvider.Current.IssueToken(request));
    }
}
