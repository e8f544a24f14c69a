using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Job reschedule parameters
    /// </summary>
    [MessageContract]
    public class JobSpecificRescheduleParameters : JobSpecificBaseParameters
    {
        /// <summary>
        /// The new start delay
        /// </summary>
        [MessageBodyMember(Name = "newStartTime")]
        public int NewStartDelayInSeconds { get; set; }
    }
}
