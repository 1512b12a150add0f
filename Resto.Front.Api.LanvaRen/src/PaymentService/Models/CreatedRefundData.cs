/*
 * Carries a refund's result: the internal Guid copied from the original payment, the payment and
 * refund ids, and the status string that GetRefundStatus later re-reads.
 */
using System;

// ReSharper disable once CheckNamespace
namespace Resto.Front.Api.LanvaRen.PaymentService.Models
{
	internal class CreatedRefundData
	{
		public CreatedRefundData(Guid? internalId, string paymentId, string refundId, string status)
		{
			InternalId = internalId;
			PaymentId = paymentId;
			RefundId = refundId;
			Status = status;
		}

		public Guid? InternalId { get; set; }
		public string PaymentId { get; set; }
		public string RefundId { get; set; }
		public string Status { get; set; }
	}
}
