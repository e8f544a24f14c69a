using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Build  parameters object.
    /// </summary>
    [MessageContract]
    public class BuildParameters : ClientData
    {
        /// <summary>
        /// Job ID to build.
        /// </summary>
        [MessageBodyMember(Order = 2, Name = "trayId")]
        public string TrayId { get; set; }

        /// <summary>
        /// printQuality.
        /// </summary>
        [MessageBodyMember(Order = 3, Name = "printQuality")]
        public int PrintQuality { get; set; }

        /// <summary>
        /// Build tray name for printer UI.
        /// </summary>
        /// <value>A string of tray name.
        /// </value>
        [MessageBodyMember(Order = 4, Name = "trayName")]
        public string TrayName { get; set; }
    }
}
