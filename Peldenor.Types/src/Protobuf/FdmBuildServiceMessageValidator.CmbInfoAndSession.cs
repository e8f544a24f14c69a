/*
 * Validates build-service messages for file-info lookup and for starting and ending sessions. Each
 * check takes a dynamic message, rejects null, and some also require a non-empty string or
 * non-negative numbers; members bind at runtime, so a missing member throws instead of returning
 * false.
 */
using AlveRia.Protobuf;
using Telnedex.Model;

namespace Peldenor.Types.Protobuf
{
    public partial class FdmBuildServiceMessageValidator : MessageValidator<MessageType>
    {
        public static bool ValidateGetCmbInfoRequest(dynamic message)
        {
            if (message == null)
                return false;
            // An empty path counts as missing, the same as null.
            if (string.IsNullOrEmpty(message.cmbFilePath))
                return false;

            return true;
        }

        public static bool ValidateGetCmbInfoResponse(dynamic message)
        {
            if (message == null)
                return false;

            // A value not of type CmbInfo makes this cast throw rather than return false.
            var cmbInfo = (CmbInfo) message.cmbInfo;
            if (cmbInfo == null)
                return false;

            // One negative field rejects the response; zero passes, so numLayers of 0 is valid.
            if (cmbInfo.partVolume < 0 ||
                cmbInfo.supportVolume < 0 ||
                cmbInfo.timeEstimate < 0 ||
                cmbInfo.sliceHeight < 0 ||
                cmbInfo.majorVersion < 0 ||
                cmbInfo.minorVersion < 0 ||
                cmbInfo.numLayers < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only null is rejected; the contents are not checked.
        /// </summary>
        public static bool ValidateStartSessionRequest(dynamic message)
        {
            if (message == null)
                return false;
            return true;
        }

        public static bool ValidateStartSessionResponse(dynamic message)
        {
            if (message == null)
                return false;
            return true;
        }

        public static bool ValidateEndSessionRequest(dynamic message)
        {
            if (message == null)
                return false;
            if (string.IsNullOrEmpty(message.sessionID))
                return false;

            return true;
        }

        public static bool ValidateEndSessionResponse(dynamic message)
        {
            if (message == null)
                return false;
            return true;
        }
    }
}
