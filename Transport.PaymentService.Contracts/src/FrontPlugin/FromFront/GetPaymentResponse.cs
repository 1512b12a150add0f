using System.Runtime.Serialization;

namespace Transport.PaymentService.Contracts.FrontPlugin.FromFront
{
    /// <summary>
    /// Ответ на запрос информации о платеже из внешней системы.
    /// Контракт является примером и может меняться в зависимости от конкретики платежного провайдера.
    /// </summary>
    [DataContract]
    public class GetPaymentResponse
    {
        /// <param name="payment">Данные о платеже</param>
        public GetPaymentResponse(Payment payment)
        {
            // Payment may be null and is then omitted from the serialized response.
            Payment = payment;
        }

        /// <summary>
        /// Данные о платеже
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public Payment Payment { get; }
    }
}
