/*
 * Checks dynamic purge-part representation messages: a request passes only when it and every field
 * it lists are non-null, and a response passes whenever it is non-null.
 */
using AlveRia.Protobuf;
using Telnedex.Model;

namespace Peldenor.Types.Protobuf
{
    public partial class FdmBuildServiceMessageValidator : MessageValidator<MessageType>
    {

        public static bool ValidateGeneratePurgePartRepresentationRequest(dynamic message)
        {
            // The null check on message comes first, so a null message returns false before any
            // field is read.
            if (message == null || message.printerType == null || message.trayInfo == null || message.partInfo == null || message.supportInfo == null || message.height == null || message.outputFilename == null)
                return false;

            return true;
        }

        public static bool ValidateGeneratePurgePartRepresentationResponse(dynamic message) => message != null;
    }
}
