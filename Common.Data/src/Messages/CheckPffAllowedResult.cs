using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Check PFF allowed result
    /// </summary>
    [MessageContract]
    public class CheckPffAllowedResult
    {
        /// <summary>
        /// Get/Set is PFF allowed
        /// </summary>
        [MessageBodyMember(Name = "pffAllowed")]
        public bool PffAllowed { get; set; }
    }
}
