using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Results of get job manager memory usage
    /// </summary>
    [MessageContract]
    public class GetJobManagerMemoryUsageResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetJobManagerMemoryUsageResult"/> class
        /// </summary>
        public GetJobManagerMemoryUsageResult(long memoryUsage)
        {
            // WCF message contracts are normally created by the serializer without calling
            // constructors, so the value comes from the caller only when this constructor is used
            // on the sending side.
            JMMemoryUsage = memoryUsage;
        }

        /// <summary>
        /// Get/Set job manager memory usage
        /// </summary>
        [MessageBodyMember(Name = "jmMemoryUsage")]
        public long JMMemoryUsage { get; set; }
    }
}
