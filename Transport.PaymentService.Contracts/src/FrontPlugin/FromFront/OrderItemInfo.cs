using System;
using System.Runtime.Serialization;

namespace Transport.PaymentService.Contracts.FrontPlugin.FromFront
{
    /// <summary>
    /// A single order line; its line total is Quantity times SingleUnitPrice, e.g. 2.5 × 100 = 250.
    /// </summary>
    [DataContract]
    public class OrderItemInfo
    {
        /// <param name="id">
        /// Уникальный идентификатор заказа - нужен для того, чтобы на одном заказе позиций одного продукта,
        /// но разных модификаторов, было возможно отделить их друг от друга для вычисления суммы оплаты по категории товара
        /// (поле categoryIds)
        /// </param>
        /// <param name="quantity">Количество юнитов</param>
        /// <param name="caption">Описание</param>
        /// <param name="singleUnitPrice">Цена за одну штуку</param>
        /// <param name="taxPercentage">Ставка НДС</param>
        public OrderItemInfo(
            Guid id,
            decimal quantity,
            string caption,
            decimal singleUnitPrice,
            decimal? taxPercentage)
        {
            // Id tells apart lines of the same product with different modifiers, so it should be
            // unique within one order.
            Id = id;
            // Quantity is decimal so that fractional amounts such as weight can be used; no range
            // check is made.
            Quantity = quantity;
            Caption = caption;
            SingleUnitPrice = singleUnitPrice;
            // A null tax rate is omitted from the payload.
            TaxPercentage = taxPercentage;
        }

        /// <summary>
        /// Уникальный идентификатор заказа - нужен для того, чтобы на одном заказе позиций одного продукта,
        /// но разных модификаторов, было возможно отделить их друг от друга для вычисления суммы оплаты по категории товара
        /// (поле categoryIds)
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid Id { get; }

        /// <summary>
        /// Количество юнитов
        /// </summary>
        [DataMember(IsRequired = true)]
        public decimal Quantity { get; }
        
        /// <summary>
        /// Описание
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string Caption { get; }

        /// <summary>
        /// Цена за одну штуку
        /// </summary>
        [DataMember(IsRequired = true)]
        public decimal SingleUnitPrice { get; }

        /// <summary>
        /// Ставка НДС
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal? TaxPercentage { get; set; }
    }
}
