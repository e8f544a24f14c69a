using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Job snapshot result
    /// </summary>
    [MessageContract]
    public class JobSnapshotResult
    {
        /// <summary>
        /// Gets/sets the preview image 
        /// </summary>
        [MessageBodyMember(Name = "snapshot")]
        public JobSnapshotStream Result { get; set; }
    }
}
