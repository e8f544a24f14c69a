using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Delete tray result object
    /// </summary>
    [MessageContract]
    public class DeleteTrayResult
    {
        /// <summary>
        /// Whether the tray was deleted
        /// </summary>
        [MessageBodyMember(Name = "isDeleted")]
        public bool IsDeleted { get; set; }
    }
}
