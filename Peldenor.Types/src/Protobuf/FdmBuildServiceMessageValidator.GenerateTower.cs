using AlveRia.Protobuf;
using NLog;
using Telnedex.Model;

namespace Peldenor.Types.Protobuf
{
    public partial class FdmBuildServiceMessageValidator : MessageValidator<MessageType>
    {
        /// <summary>
        /// A tower is built from at least one source CMB.
        /// </summary>
        public static bool ValidateGenerateTowerRequest(dynamic message)
        {
            return message != null && message.cmbFilePaths != null && message.cmbFilePaths.Count > 0;
        }

        public static bool ValidateGenerateTowerResponse(dynamic message) => message != null;
    }
}
