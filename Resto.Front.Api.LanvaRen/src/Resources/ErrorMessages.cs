// Strongly typed access to ErrorMessages.resx.
using System.Globalization;
using System.Resources;

namespace Resto.Front.Api.LanvaRen.Resources
{
    internal static class ErrorMessages
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager("Resto.Front.Api.LanvaRen.Resources.ErrorMessages", typeof(ErrorMessages).Assembly);

        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Payment failed: {0}
        /// </summary>
        internal static string PaymentFailed => ResourceManager.GetString("PaymentFailed", Culture);

        /// <summary>
        /// Refund failed: order {0} was not found.
        /// </summary>
        internal static string ReturnFailedOrderMissing => ResourceManager.GetString("ReturnFailedOrderMissing", Culture);

        /// <summary>
        /// Payment failed with status {0}.
        /// </summary>
        internal static string PaymentStatusFailed => ResourceManager.GetString("PaymentStatusFailed", Culture);

        /// <summary>
        /// The payment was not completed in time.
        /// </summary>
        internal static string PaymentActionTimeout => ResourceManager.GetString("PaymentActionTimeout", Culture);

        /// <summary>
        /// Refund failed: no payment is stored for transaction {0}.
        /// </summary>
        internal static string ReturnFailedPaymentId => ResourceManager.GetString("ReturnFailedPaymentId", Culture);

        /// <summary>
        /// Refund failed with status {0}.
        /// </summary>
        internal static string RefundFailed => ResourceManager.GetString("RefundFailed", Culture);

        /// <summary>
        /// Refund status: {0}.
        /// </summary>
        internal static string RefundStatus => ResourceManager.GetString("RefundStatus", Culture);

        /// <summary>
        /// No payment service is available
        /// </summary>
        internal static string PaymentServiceUnavailable => ResourceManager.GetString("PaymentServiceUnavailable", Culture);

        /// <summary>
        /// No payment terminal is available.
        /// </summary>
        internal static string NoTerminals => ResourceManager.GetString("NoTerminals", Culture);

        /// <summary>
        /// No payment terminal was selected.
        /// </summary>
        internal static string TerminalNotSelected => ResourceManager.GetString("TerminalNotSelected", Culture);

        /// <summary>
        /// Transport payment service error: {0}
        /// </summary>
        internal static string TransportServiceError => ResourceManager.GetString("TransportServiceError", Culture);

        /// <summary>
        /// The payment has no internal id.
        /// </summary>
        internal static string InternalPaymentIdNull => ResourceManager.GetString("InternalPaymentIdNull", Culture);
    }
}
