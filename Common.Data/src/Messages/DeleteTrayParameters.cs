using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Delete tray parameters object
    /// </summary>
    [MessageContract]
    public class DeleteTrayParameters : ClientData
    {
        /// <summary>
        /// Tray id
        /// </summary>
        [MessageBodyMember(Order = 2, Name = "trayId")]
        public string TrayId { get; set; }
    }
}
