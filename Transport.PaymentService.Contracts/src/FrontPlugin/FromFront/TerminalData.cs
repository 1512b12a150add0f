using System.Runtime.Serialization;

namespace Transport.PaymentService.Contracts.FrontPlugin.FromFront
{
    /// <summary>
    /// Информация об одном из подключённых терминалов
    /// </summary>
    public class TerminalData
    {
        /// <summary>
        /// No value is checked, so a null property still reaches serialization even though every
        /// member is marked required.
        /// </summary>
        public TerminalData(string id, string status, string brand, string model, string serialNumber, string description)
        {
            // Id is a string in the provider's terms, unlike the Guid terminal ids used in
            // Payment.
            Id = id;
            // Status is free text telling a terminal linked to processing from a raw one, with no
            // fixed set of values.
            Status = status;
            Brand = brand;
            Model = model;
            SerialNumber = serialNumber;
            Description = description;
        }

        /// <summary>
        /// Внутренний идентификатор терминала
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Id { get; }

        /// <summary>
        /// Статус терминала - связан ли он с процессингом, или это сырой терминал
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Status { get; }
        
        /// <summary>
        /// Тип (бренд) терминала
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Brand { get; }
        
        /// <summary>
        /// Модель терминала
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Model { get; }
        
        /// <summary>
        /// Серийный номер терминала
        /// </summary>
        [DataMember(IsRequired = true)]
        public string SerialNumber { get; }
        
        /// <summary>
        /// Описание терминала
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Description { get; }
    }
}
