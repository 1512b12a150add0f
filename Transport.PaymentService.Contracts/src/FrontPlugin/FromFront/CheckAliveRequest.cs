using System;
using System.Runtime.Serialization;

namespace Transport.PaymentService.Contracts.FrontPlugin.FromFront
{
    /// <summary>
    /// Запрос на проверку доступности внешнего сервиса для произведения платежей
    /// </summary>
    [DataContract]
    public class CheckAliveRequest
    {
        /// <param name="paymentTypeId">Запрос относится к определенному ID настройки оплаты</param>
        /// <param name="paymentTerminalId">Запрос относится к определённому терминалу</param>
        public CheckAliveRequest(Guid? paymentTypeId, string paymentTerminalId)
        {
            // Both fields may be null; with EmitDefaultValue = false a null value is left out of
            // the serialized request rather than sent as an empty value.
            PaymentTypeId = paymentTypeId;
            PaymentTerminalId = paymentTerminalId;
        }
        
        /// <summary>
        /// Запрос относится к определенному платежному провайдеру / типу оплаты
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public Guid? PaymentTypeId { get; }
        
        /// <summary>
        /// Запрос относится к определённому терминалу
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string PaymentTerminalId { get; }
    }
}
