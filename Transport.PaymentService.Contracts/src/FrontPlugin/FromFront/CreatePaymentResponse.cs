using System.Runtime.Serialization;

namespace Transport.PaymentService.Contracts.FrontPlugin.FromFront
{
    /// <summary>
    /// Ответ на запрос создания платежа во внешней системе.
    /// Контракт является примером и может меняться в зависимости от конкретики платежного провайдера.
    /// </summary>
    [DataContract]
    public class CreatePaymentResponse
    {
        /// <param name="payment">Платеж, который создан во внешней системе</param>
        /// <param name="externalError">Сообщение об ошибке. Если error не 'null', значит все плохо, платеж создать не удалось</param>
        public CreatePaymentResponse(
            Payment payment,
            string externalError)
        {
            // Either field may be null; callers tell failure from success by a non-null
            // ExternalError, not by a missing Payment.
            Payment = payment;
            ExternalError = externalError;
        }

        /// <summary>
        /// Платеж, который создан во внешней системе
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public Payment Payment { get; }

        /// <summary>
        /// Сообщение об ошибке. Заполняется только если создать платеж не удалось
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string ExternalError { get; }
    }
}
