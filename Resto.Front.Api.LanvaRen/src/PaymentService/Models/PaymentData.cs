/*
 * Carries the inputs for a payment or refund: amount, description and optional metadata go into
 * the request, while OrderId and PaymentTypeId are not read by MolliePaymentService.
 */
using System;

// ReSharper disable once CheckNamespace
namespace Resto.Front.Api.LanvaRen.PaymentService.Models
{
	internal class PaymentData
	{
		public PaymentData(decimal amount, string description, Guid orderId, Guid paymentTypeId, string metadata = null)
		{
			Amount = amount;
			Description = description;
			OrderId = orderId;
			PaymentTypeId = paymentTypeId;
			Metadata = metadata;
		}

		/// <summary>
		/// Sent with the currency from settings; no rounding or sign check happens here.
		/// </summary>
		public decimal Amount { get; set; }
		public string Description { get; set; }
		public Guid OrderId { get; set; }
		public Guid PaymentTypeId { get; set; }
		public string Metadata { get; set; }
	}
}
