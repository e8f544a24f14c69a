/*
 * Partial class deriving from MessageValidator over MessageType, holding one shared static
 * instance of itself.
 */
using AlveRia.Protobuf;
using System.Runtime.CompilerServices;

namespace PrinterService.Protobuf
{
    public partial class PrinterServiceMessageValidator : MessageValidator<MessageType>
    {
        /// <summary>
        /// Built once during static initialization; being private, it is reachable only from code
        /// inside this class.
        /// </summary>
        private static readonly PrinterServiceMessageValidator instance = new PrinterServiceMessageValidator();
    }
}
