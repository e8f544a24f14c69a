using System.Linq;
using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Message Contract for Uploading .objz file from USB
    /// </summary>

    [MessageContract]
    public class UploadFromUSBParameters
    {
        /// <summary>
        /// Order 1 fixes this member's position in the body; the wire name "objzfPath" must stay in
        /// step with the other side.
        /// </summary>
        [MessageBodyMember(Order = 1, Name = "objzfPath")]
        public string ObjzfPath { get; set; }
    }
}
