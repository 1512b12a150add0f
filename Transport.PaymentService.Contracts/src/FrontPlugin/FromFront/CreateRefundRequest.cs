using System;
using System.Runtime.Serialization;

namespace Transport.PaymentService.Contracts.FrontPlugin.FromFront
{
    /// <summary>
    /// Запрос на создание возврата во внешней системе.
    /// </summary>
    [DataContract]
    public class CreateRefundRequest
    {
        /// <summary>
        /// A null amount means a full refund, with the full sum filled in by the order service
        /// rather than by the plugin.
        /// </summary>
        public CreateRefundRequest(Guid paymentId, decimal? amount, string currency)
        {
            PaymentId = paymentId;
            Amount = amount;
            Currency = currency;
        }
        
        /// <summary>
        /// PaymentId is the only required field; Amount and Currency are omitted from the payload
        /// when null.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid PaymentId { get; }
        
        /// <summary>
        /// Сумма возврата могут быть NULL, при возврате ордер сервис заполнит полную сумму
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal? Amount { get; }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string Currency { get; }
    }
}
