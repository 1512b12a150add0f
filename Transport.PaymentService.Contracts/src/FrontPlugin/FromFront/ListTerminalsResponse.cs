using System.Runtime.Serialization;

namespace Transport.PaymentService.Contracts.FrontPlugin.FromFront
{
    /// <summary>
    /// Ответ на запрос перечня терминалов
    /// </summary>
    [DataContract]
    public class ListTerminalsResponse
    {
        /// <summary>
        /// A null array is omitted from the payload, while an empty array is still serialized.
        /// </summary>
        public ListTerminalsResponse(TerminalData[] terminals)
        {
            Terminals = terminals;
        }

        /// <summary>
        /// Список терминалов
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public TerminalData[] Terminals { get; }
    }
}
