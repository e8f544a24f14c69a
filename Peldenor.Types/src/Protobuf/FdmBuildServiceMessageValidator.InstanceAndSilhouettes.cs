/*
 * Checks silhouette-validation requests and responses, passed as dynamic, for the members they
 * must carry; each returns false on a null message or any missing required member.
 */
namespace Peldenor.Types.Protobuf
{
    using Telnedex.Model;
    using AlveRia.Protobuf;
    
    public partial class FdmBuildServiceMessageValidator : MessageValidator<MessageType>
    {
        public static FdmBuildServiceMessageValidator Instance => instance;
    
        public static bool ValidateValidateSilhouettesRequest(dynamic message)
        {
            // The gutter must compare as at least zero, so 0 passes and -1 fails.
            if (message == null || message.placementInfos == null || !(message.partGutter >= 0) || message.printerType == null)
            {
                return false;
            }
    
            return true;
        }
    
        public static bool ValidateValidateSilhouettesResponse(dynamic message)
        {
            if (message == null || message.conflictingPlacements == null)
            {
                return false;
            }
    
            return true;
        }
    }
}
