/*
 * Bundles the order lines and customer contacts passed inside CreatePaymentRequest, together with
 * the delivery cost and its VAT rate. The constructor checks only the item array and stores the
 * other values as given. Items and contacts are fixed after construction, but DeliveryCost and
 * DeliveryServiceVat have public setters and can be changed later.
 */
using System;
using System.Runtime.Serialization;

namespace Transport.PaymentService.Contracts.FrontPlugin.FromFront
{
    [DataContract]
    public class OrderInfo
    {
        public OrderInfo(
            OrderItemInfo[] orderItemsInfo,
            string customerPhone,
            string customerEmail,
            decimal deliveryCost,
            int? deliveryServiceVat)
        {
            // A null item array fails fast with ArgumentNullException, but an empty array is
            // accepted.
            OrderItemsInfo = orderItemsInfo ?? throw new ArgumentNullException(nameof(orderItemsInfo));
            CustomerPhone = customerPhone;
            CustomerEmail = customerEmail;
            // Because EmitDefaultValue is false, a zero cost is left out of the serialized output.
            DeliveryCost = deliveryCost;
            DeliveryServiceVat = deliveryServiceVat;
        }

        /// <summary>
        /// Перечень позиций заказа
        /// </summary>
        [DataMember(IsRequired = true)]
        public OrderItemInfo[] OrderItemsInfo { get; }
        
        /// <summary>
        /// Телефон пользователя
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string CustomerPhone { get; }
        
        /// <summary>
        /// Адрес электронный почты пользователя
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string CustomerEmail { get; }
        
        /// <summary>
        /// Стоимость доставки
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal DeliveryCost { get; set; }
        
        /// <summary>
        /// Ставка НДС стоимости доставки
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public int? DeliveryServiceVat { get; set; }
    }
}
