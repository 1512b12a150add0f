/*
 * Optional payment custom data; SilentPay true allows a silent payment.
 */
using System;

namespace Resto.Front.Api.LanvaRen.PaymentProcessor.Contracts
{
    [Serializable]
    public class PaymentAdditionalData
    {
        public bool SilentPay { get; set; }
    }
}
