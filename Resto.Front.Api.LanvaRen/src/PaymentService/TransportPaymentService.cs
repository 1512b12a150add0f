/*
 * A payment service that calls itself the default yet always reports unavailable. Every other
 * member throws NotImplementedException.
 */
using System;
using System.Collections.Generic;
using Resto.Front.Api.LanvaRen.PaymentService.Models;

namespace Resto.Front.Api.LanvaRen.PaymentService
{
    internal class TransportPaymentService : IPaymentService, IPaymentServiceInfo
    {
        public string ServiceName => nameof(TransportPaymentService);

        /// <summary>
        /// The default flag stays true even though both availability checks return false.
        /// </summary>
        public bool IsDefault => true;

        /// <summary>
        /// Even reading this property throws, so callers must not query it.
        /// </summary>
        public bool CanPaySilently { get => throw new NotImplementedException(); }

        public string GetPaymentStatus(string paymentId)
        {
            throw new NotImplementedException();
        }

        public bool IsAvailable() => false;

        /// <summary>
        /// Both arguments are ignored; the result is always false.
        /// </summary>
        public bool IsAvailable(Guid? paymentTypeId, string terminalId = null) => IsAvailable();

        public CreatedPaymentData Pay(PaymentData data, string terminalId) => throw new NotImplementedException();

        public string GetPaymentStatus(CreatedPaymentData paymentIds) => throw new NotImplementedException();

        public CreatedRefundData Refund(PaymentData data, CreatedPaymentData paymentIds) => throw new NotImplementedException();

        public string GetRefundStatus(CreatedRefundData data) => throw new NotImplementedException();

        public IEnumerable<MollieTerminalData> GetTerminals() => throw new NotImplementedException();

        public string Pay(decimal amount, string description, string metadata = null)
        {
            throw new NotImplementedException();
        }

        public string Return(string paymentId, decimal amount, string description, string metadata = null)
        {
            throw new NotImplementedException();
        }
    }
}
