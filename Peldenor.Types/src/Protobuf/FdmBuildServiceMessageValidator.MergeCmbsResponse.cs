/*
 * Accepts a merge response only when the message is non-null and carries a non-null cmbInfo.
 */
using Telnedex.Model;
using AlveRia.Protobuf;

namespace Peldenor.Types.Protobuf
{
    public partial class FdmBuildServiceMessageValidator : MessageValidator<MessageType>
    {
        #region Validation
        #region MessageResponse

        public static bool ValidateMergeCmbsResponse(dynamic message)
        {
            // The && short-circuit keeps cmbInfo from being read on a null message; dynamic
            // binding resolves cmbInfo at runtime.
            return ((message != null) && (message.cmbInfo != null));
        }

        #endregion
        #endregion

    }
}
