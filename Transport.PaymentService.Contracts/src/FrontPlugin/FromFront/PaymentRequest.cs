using System;
using System.Runtime.Serialization;

namespace Transport.PaymentService.Contracts.FrontPlugin.FromFront
{
    /// <summary>
    /// Запрос информации о платеже из внешней системы.
    /// Контракт является примером и может меняться в зависимости от конкретики платежного провайдера.
    /// </summary>
    [DataContract]
    public class PaymentRequest
    {
        /// <param name="id">ID платежа в системе провайдера</param>
        public PaymentRequest(Guid id)
        {
            // A Guid payment key shared by several routes, such as confirm and cancel.
            Id = id;
        }

        /// <summary>
        /// Идентификатор платежа в системе провайдера.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid Id { get; }
    }
}
