/*
 * Holds the identifiers of a created payment: an optional internal Guid and the provider's payment
 * id; Pay fills only PaymentId.
 */
using System;

// ReSharper disable once CheckNamespace
namespace Resto.Front.Api.LanvaRen.PaymentService.Models
{
	internal class CreatedPaymentData
	{
		public CreatedPaymentData(Guid? internalId, string paymentId)
		{
			InternalId = internalId;
			PaymentId = paymentId;
		}

		public Guid? InternalId { get; set; }
		public string PaymentId { get; set; }
	}
}
