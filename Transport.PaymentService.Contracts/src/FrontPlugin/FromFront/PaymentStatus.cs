namespace Transport.PaymentService.Contracts.FrontPlugin.FromFront
{
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    /// <summary>
    /// Состояние платежа для использования внутри плагина.
    /// Должно конвертироваться в поле <see cref="PaymentStatus" />.
    /// Если поле какого-то типа выше, чем это, то необходимо добавить конвертер в конвертации замороженных версий контракта (фабрика IGenericFromResponseConverterFactory).
    /// </summary>
    [DataContract]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PaymentStatus
    {
        /// <summary>
        /// The numeric values matter because of the freeze rule below. StringEnumConverter writes
        /// names in JSON, so renaming a member breaks JSON clients even if its number is unchanged.
        /// </summary>
        [EnumMember]
        Error = -1,

        /// <summary>
        /// Zero is the default value of the enum, so an uninitialised status reads as
        /// CreationWaiting.
        /// </summary>
        [EnumMember]
        CreationWaiting = 0,

        [EnumMember]
        New = 1,

        [EnumMember]
        ReadyToBeCaptured = 2,

        [EnumMember]
        Captured = 3,

        [EnumMember]
        Cancelled = 4,

        [EnumMember]
        NotFound = 5,

        /// <summary>
        /// A value added above Refund needs a converter for frozen contract versions, as the type
        /// summary states.
        /// </summary>
        [EnumMember]
        Refund = 6
    }
}
