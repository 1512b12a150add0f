/*
 * Reports the result of a refund operation: a success flag, the provider's refund and payment ids,
 * the resulting payment status, and an optional amount, currency and error text. The constructor
 * copies all eight values without checks, and every property is read-only.
 */
using System.Runtime.Serialization;

namespace Transport.PaymentService.Contracts.FrontPlugin.FromFront
{
    [DataContract]
    public class RefundResponse
    {
        public RefundResponse(
            bool updateSuccess,
            string refundExternalId,
            string paymentExternalId,
            PaymentStatus paymentStatus,
            string refundStatusText,
            decimal? amount,
            string currency,
            string externalError)
        {
            UpdateSuccess = updateSuccess;
            RefundExternalId = refundExternalId;
            PaymentExternalId = paymentExternalId;
            PaymentStatus = paymentStatus;
            RefundStatusText = refundStatusText;
            Amount = amount;
            Currency = currency;
            ExternalError = externalError;
        }

        /// <summary>
        /// Required, so the flag is written even when false.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool UpdateSuccess { get; }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string RefundExternalId { get; }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string PaymentExternalId { get; }

        /// <summary>
        /// Required and always emitted, so even the zero value CreationWaiting is written.
        /// </summary>
        [DataMember(IsRequired = true)]
        public PaymentStatus PaymentStatus { get; }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string RefundStatusText { get; }

        /// <summary>
        /// A null amount is omitted, but zero is still written because only null is this nullable's
        /// default.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal? Amount { get; }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string Currency { get; }
        
        /// <summary>
        /// Left out of the output when null, like the other optional strings here.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string ExternalError { get; }
    }
}
