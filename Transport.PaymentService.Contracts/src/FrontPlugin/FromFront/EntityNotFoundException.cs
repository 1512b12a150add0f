using System;
using System.Runtime.Serialization;


namespace Transport.PaymentService.Contracts.FrontPlugin.FromFront
{
    /// <summary>
    /// Ошибка о том что сущность не найдена
    /// </summary>
    [DataContract]
    public class EntityNotFoundException : Exception
    {
        /// <summary>
        /// Marked DataContract yet declares no data members, so only what the base Exception
        /// carries describes the failure.
        /// </summary>
        public EntityNotFoundException() : base()
        {
        }

        public EntityNotFoundException(string message) : base(message)
        {
        }
    }
}
