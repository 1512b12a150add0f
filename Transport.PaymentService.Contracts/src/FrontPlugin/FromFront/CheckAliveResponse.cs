using System.Runtime.Serialization;

namespace Transport.PaymentService.Contracts.FrontPlugin.FromFront
{
    /// <summary>
    /// Ответ на запрос профилактических действий
    /// </summary>
    [DataContract]
    public class CheckAliveResponse
    {
        /// <param name="isAlive">
        /// Флаг "доступен / не доступен"
        /// Означает, доступен или нет для вызова конечный сервис для произведения платежей
        /// </param>
        /// <param name="error">Ошибка, если ответ плохой</param>
        public CheckAliveResponse(bool isAlive, string error = null)
        {
            // Error defaults to null, so a healthy response carries only IsAlive; a non-null Error
            // is only meaningful together with IsAlive = false.
            IsAlive = isAlive;
            Error = error;
        }

        /// <summary>
        /// Флаг "доступен / не доступен"
        /// Означает, доступен или нет для вызова конечный сервис для произведения платежей
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool IsAlive { get; }
        
        /// <summary>
        /// Описание ошибки
        /// Заполняется, если ответ плохой
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string Error { get; }
    }
}
