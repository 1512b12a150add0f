/*
 * Immutable request that names one refund by its payment Guid and the refund's external string id.
 */
using System;
using System.Runtime.Serialization;

namespace Transport.PaymentService.Contracts.FrontPlugin.FromFront
{
    [DataContract]
    public class GetRefundRequest
    {
        public GetRefundRequest(
            Guid paymentId,
            string refundExternalId)
        {
            PaymentId = paymentId;
            RefundExternalId = refundExternalId;
        }

        [DataMember(IsRequired = true)]
        public Guid PaymentId { get; }

        /// <summary>
        /// IsRequired means deserialization rejects input that lacks this member.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string RefundExternalId { get; }
    }
}
