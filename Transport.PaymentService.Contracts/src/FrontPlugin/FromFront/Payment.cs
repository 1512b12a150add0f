using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Transport.PaymentService.Contracts.FrontPlugin.FromFront
{
    /// <summary>
    /// Данные о платеже, версия для плагина
    /// Передаются на верхний уровень
    /// </summary>
    [DataContract]
    public class Payment
    {
        /// <summary>
        /// Metadata has no constructor parameter: it is set after construction, and left out of the
        /// JSON while null.
        /// </summary>
        public Payment(
            Guid id,
            string externalId,
            Guid organizationId,
            Guid terminalGroupId,
            Guid? terminalId,
            Guid orderId,
            Guid paymentTypeId,
            Guid settingId,
            string integrationCode,
            PaymentStatus paymentStatus,
            string payload,
            decimal amount,
            DateTime updatedAt,
            string statusText)
        {
            // Id and ExternalId are distinct: Id is a Guid, and ExternalId is the provider's own
            // string, which may be null.
            Id = id;
            ExternalId = externalId;
            OrganizationId = organizationId;
            // The property is Guid? but is always set from a non-null Guid here, and IsRequired =
            // true makes it always serialized.
            TerminalGroupId = terminalGroupId;
            TerminalId = terminalId;
            OrderId = orderId;
            PaymentTypeId = paymentTypeId;
            SettingId = settingId;
            IntegrationCode = integrationCode;
            PaymentStatus = paymentStatus;
            Payload = payload;
            // Amount is required and serialized even when zero.
            Amount = amount;
            // The constructor keeps UpdatedAt exactly as given, with its DateTime kind unchanged.
            UpdatedAt = updatedAt;
            StatusText = statusText;
        }

        /// <summary>
        /// Идентификатор платежа во внешней системе.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid Id { get; }

        /// <summary>
        /// Ид платежа во внешней системе
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string ExternalId { get; }

        /// <summary>
        /// Ид организации
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid OrganizationId { get; }

        /// <summary>
        /// Id привязанного фронт-терминала
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid? TerminalGroupId { get; }

        /// <summary>
        /// Id привязанного фронт-терминала
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public Guid? TerminalId { get; }

        /// <summary>
        /// Ид заказа, для которого создан платеж
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid OrderId { get; }
        
        /// <summary>
        /// Id способа оплаты (с указанием провайдера)
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid PaymentTypeId { get; }

        /// <summary>
        /// Id настройки оплаты
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid SettingId { get; }

        /// <summary>
        /// Код интеграции из внешнего справочника PaymentTypes
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IntegrationCode { get; }
        
        /// <summary>
        /// Статус оплаты
        /// </summary>
        [DataMember(IsRequired = true)]
        public PaymentStatus PaymentStatus { get; }

        /// <summary>
        /// Полезная нагрузка платежа
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string Payload { get; }
        
        /// <summary>
        /// Сумма платежа, рубли.
        /// </summary>
        [DataMember(IsRequired = true)]
        public decimal Amount { get; }

        /// <summary>
        /// Произвольные данные, специфичные для плагина используемые в нем.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string Metadata { get; set; }

        /// <summary>
        /// Последнее время обновления платежа
        /// </summary>
        [DataMember(IsRequired = true)]
        public DateTime UpdatedAt { get; }

        /// <summary>
        /// Free-text status description, omitted when null.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string StatusText { get; }
    }
}
