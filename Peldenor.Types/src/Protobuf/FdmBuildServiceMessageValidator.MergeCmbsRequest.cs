using AlveRia.Protobuf;
using Telnedex.Model;

namespace Peldenor.Types.Protobuf
{
    public partial class FdmBuildServiceMessageValidator : MessageValidator<MessageType>
    {
        /// <summary>
        /// Members are bound at run time, so a message lacking one of these members throws instead
        /// of returning false.
        /// </summary>
        public static bool ValidateMergeCmbsRequest(dynamic message)
        {
            // basic null check
            if (message == null)
                return false;

            // must have at least one placement entry
            if (message.placementInfos.Count == 0)
                return false;

            if (message.printerType == null)
                return false;

            // each placement must contain a valid CMB file path
            foreach (PlacementInfo p in message.placementInfos)
            {
                // A null placement entry is rejected the same way as a blank or whitespace-only
                // path.
                if (string.IsNullOrWhiteSpace(p?.cmbFilePath))
                    return false;
            }

            // numeric validations
            if (message.partGutter < 0)
                return false;

            if (message.outputMajorVersion < 0)
                return false;

            if (message.outputMajorVersion >= 0 && message.outputMinorVersion < 0)
                return false;

            // Zero is accepted for the gutter and both version numbers.
            return true;
        }
    }
}
