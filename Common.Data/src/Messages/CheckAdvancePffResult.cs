using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Check advance PFF result
    /// </summary>
    [MessageContract]
    public class CheckAdvancePffResult
    {
        /// <summary>
        /// Get/Set is advance PFF
        /// </summary>
        [MessageBodyMember(Name = "isAdvancePff")]
        public bool IsAdvancePff { get; set; }
    }
}
