using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Create tray parameters object
    /// </summary>
    [MessageContract]
    public class CreateTrayParameters : BuildTrayBasicParameters
    {
        /// <summary>
        /// Is building an empty tray flag
        /// </summary>
        [MessageBodyMember(Order = 4, Name = "isEmptyTray")]
        public bool IsEmptyTray { get; set; }
    }
}
