using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Job specific resume parameters
    /// </summary>
    [MessageContract]
    public class JobSpecificResumeParameters : JobSpecificBaseParameters
    {
        /// <summary>
        /// Slice number
        /// </summary>
        [MessageBodyMember(Name = "sliceNo")]
        public uint SliceNo { get; set; }
    }
}
