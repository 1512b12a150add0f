using System;
using System.Runtime.Serialization;

namespace Transport.PaymentService.Contracts.FrontPlugin.FromFront
{
    /// <summary>
    /// Запрос информации о платеже из внешней системы.
    /// Контракт является примером и может меняться в зависимости от конкретики платежного провайдера.
    /// </summary>
    [DataContract]
    public class GetPaymentRequest
    {
        /// <param name="id">ID платежа во внешней системе</param>
        /// <param name="actualize">
        /// Указывает, необходимо ли запрашивать актуальные данные платежа во внешней системе перед возвратом результата.
        /// По умолчанию <see cref="Actualize" /> равно <value>true</value>
        /// </param>
        public GetPaymentRequest(Guid id, bool? actualize)
        {
            // Id is taken as given, with no check for an empty Guid.
            Id = id;
            // A null actualize becomes true, so Actualize is never null after construction even
            // though its type is nullable.
            Actualize = actualize ?? true;
        }

        /// <summary>
        /// Идентификатор платежа во внешней системе.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid Id { get; }

        /// <summary>
        /// Запрашивать актуальные данные, в большинстве случаев не влияет на результат и вызывает дополнительные рест-запросы в платежную систему.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool? Actualize { get; }
    }
}
