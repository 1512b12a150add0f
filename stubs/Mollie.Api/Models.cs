// Stand-in for the Mollie client library's models: only those, and only the members, that the
// TalrodexPay plug-in uses.
using System.Collections.Generic;

namespace Mollie.Api.Models
{
    public class Amount
    {
        public Amount(string currency, decimal value)
        {
            Currency = currency;
            Value = value;
        }

        public string Currency { get; }
        /// <summary>
        /// Value is a decimal here. The Mollie library's Amount keeps it as a string formatted with
        /// two decimals, which is the form the API exchanges.
        /// </summary>
        public decimal Value { get; }
    }

    public class ListResponse<T>
    {
        public List<T> Items { get; set; }
    }
}

namespace Mollie.Api.Models.Payment.Request
{
    public class PaymentRequest
    {
        public Amount Amount { get; set; }
        public string Description { get; set; }
        public string Metadata { get; set; }
        public string RedirectUrl { get; set; }
        public string ProfileId { get; set; }
        public string Method { get; set; }
        public string TerminalId { get; set; }
        public bool? Testmode { get; set; }
    }
}

namespace Mollie.Api.Models.Payment.Response
{
    public class PaymentResponse
    {
        public string Id { get; set; }
        public string Status { get; set; }
        public Amount Amount { get; set; }
        public string Description { get; set; }
        public string ProfileId { get; set; }
        public string TerminalId { get; set; }
    }
}

namespace Mollie.Api.Models.Refund.Request
{
    public class RefundRequest
    {
        public Amount Amount { get; set; }
        public string Description { get; set; }
        public string Metadata { get; set; }
        public bool? Testmode { get; set; }
    }
}

namespace Mollie.Api.Models.Refund.Response
{
    public class RefundResponse
    {
        public string Id { get; set; }
        public string PaymentId { get; set; }
        public string Status { get; set; }
        public Amount Amount { get; set; }
    }
}

namespace Mollie.Api.Models.Terminal.Response
{
    public class TerminalResponse
    {
        public string Id { get; set; }
        public string Brand { get; set; }
        public string Model { get; set; }
        public string SerialNumber { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
    }
}

namespace Mollie.Api.Models.Connect.Request
{
    public class TokenRequest
    {
        public TokenRequest(string code, string redirectUri)
        {
            Code = code;
            RedirectUri = redirectUri;
        }

        public string Code { get; }
        public string RedirectUri { get; }
    }
}

namespace Mollie.Api.Models.Connect.Response
{
    public class TokenResponse
    {
        public string AccessToken { get; set; }
        public int ExpiresIn { get; set; }
    }
}
