using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Transport.PaymentService.Contracts.FrontPlugin.FromFront
{
    /// <summary>
    /// Ответ с информацией об изменении платежа из внешней системы.
    /// Контракт является примером и может меняться в зависимости от конкретики платежного провайдера.
    /// </summary>
    [DataContract]
    public class PaymentStatusChangedResponse
    {
        /// <param name="updateSuccess">The update success.</param>
        /// <param name="status">Новый статус платежа.</param>
        /// <param name="statusText">Текст, описывающий текущий статус платежа.</param>
        public PaymentStatusChangedResponse(
            bool updateSuccess,
            PaymentStatus status,
            string statusText,
            string externalError)
        {
            // An update may fail while Status still carries a value, because Status is required
            // and always serialized.
            UpdateSuccess = updateSuccess;
            Status = status;
            StatusText = statusText;
            // A non-null ExternalError means the payment was not updated; it is omitted from the
            // payload when null.
            ExternalError = externalError;
        }

        /// <summary>
        /// Получает признак успешности обновления платежа.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool UpdateSuccess { get; }

        /// <summary>
        /// Получает новый статус платежа.
        /// </summary>
        [DataMember(IsRequired = true)]
        public PaymentStatus Status { get; }

        /// <summary>
        /// Получает текст, описывающий текущий статус платежа.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string StatusText { get; }
        
        /// <summary>
        /// Получает сообщение об ошибке.
        /// Если сообщение об ошибке не null значит все плохо, платеж не выполнен, не получилось обновить.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string ExternalError { get; }
    }
}
