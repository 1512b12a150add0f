using System;
using System.Runtime.Serialization;

namespace Transport.PaymentService.Contracts.FrontPlugin.FromFront
{
    /// <summary>
    /// Запрос на создание платежа во внешней системе.
    /// Контракт является примером и может меняться в зависимости от конкретики платежного провайдера.
    /// </summary>
    [DataContract]
    public class CreatePaymentRequest
    {
        /// <param name="orderId">ID заказа, к которому идет платеж</param>
        /// <param name="paymentTypeId">ID подключения типа оплаты</param>
        /// <param name="amount">Сумма платежа</param>
        /// <param name="currency">Валюта</param>
        /// <param name="orderInfo">Подробности по заказу</param>
        /// <param name="paymentPurpose">Назначение платежа</param>
        /// <param name="paymentTerminalId">
        /// Terminal Id, через который должен производиться запрос (hint).
        /// Терминалов может не быть в привязке по профилю рассылки, когда оплаты должны проходить разными методами
        /// и не быть возможности таргетировать по типу оплаты.
        /// </param>
        public CreatePaymentRequest(
            Guid orderId,
            Guid paymentTypeId,
            decimal amount,
            string currency,
            OrderInfo orderInfo,
            string paymentPurpose,
            string paymentTerminalId)
        {
            // No argument is validated here, so a zero Guid, a negative amount or a null OrderInfo
            // are passed through unchanged to the plugin.
            OrderId = orderId;
            PaymentTypeId = paymentTypeId;
            // Amount is required on the wire even when zero, while Currency, OrderInfo,
            // PaymentPurpose and PaymentTerminalId are dropped from the payload when null.
            Amount = amount;
            Currency = currency;
            OrderInfo = orderInfo;
            PaymentPurpose = paymentPurpose;
            // PaymentTerminalId is only a hint: it may be null when no terminal is bound, and the
            // plugin then has to choose the terminal itself.
            PaymentTerminalId = paymentTerminalId;
        }

        /// <summary>
        /// ID заказа, к которому идет платеж
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid OrderId { get; }

        /// <summary>
        /// Тип оплаты - провайдер и метод платежа
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid PaymentTypeId { get; }

        /// <summary>
        /// Сумма платежа
        /// </summary>
        [DataMember(IsRequired = true)]
        public decimal Amount { get; }

        /// <summary>
        /// Валюта платежа
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string Currency { get; }
        
        /// <summary>
        /// Информация о заказе
        /// Элементы заказа для создания чеков в платежной организации
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public OrderInfo OrderInfo { get; }

        /// <summary>
        /// Описание платежа
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string PaymentPurpose { get; }

        /// <summary>
        /// Terminal Id, через который должен производиться запрос (hint).
        /// Терминалов может не быть в привязке по профилю рассылки, когда оплаты должны проходить разными методами
        /// и не быть возможности таргетировать по типу оплаты.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string PaymentTerminalId { get; }
    }
}
