using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Build tray parameters object
    /// </summary>
    [MessageContract]
    public class BuildTrayBasicParameters : ClientData
    {
        /// <summary>
        /// Gets or sets the token of the tray we wish to build.
        /// </summary>
        [MessageBodyMember(Order = 2, Name = "trayToken")]
        public string TrayToken { get; set; }

        /// <summary>
        /// Gets or sets the printing mode of the tray we wish to build.
        /// </summary>
        [MessageBodyMember(Order = 3, Name = "printingMode")]
        public int PrintingMode { get; set; }

        /// <summary>
        /// Gets or sets the hostname from which the request originated.
        /// </summary>
        [MessageBodyMember(Order = 4, Name = "hostName")]
        public string HostName { get; set; }

        /// <summary>
        /// Name to show on printer's UI instead of the GUID.
        /// </summary>
        [MessageBodyMember(Order = 5, Name = "trayName")]
        public string TrayName { get; set; }

        /// <summary>
        /// Printing flags.
        /// </summary>
        [MessageBodyMember(Order = 6, Name = "trayFlags")]
        public int TrayFlags { get; set; }

        /// <summary>
        /// The start of printing delay in seconds.
        /// </summary>
        [MessageBodyMember(Order = 7, Name = "printStartDelaySeconds")]
        public int PrintStartDelaySeconds { get; set; }

        /// <summary>
        /// waste estimation of the tray in grams.
        /// </summary>
        [MessageBodyMember(Order = 8, Name = "WasteEstimationInGrams")]
        public float WasteEstimationInGrams { get; set; }

        /// <summary>
        /// Number of copies to print.
        /// </summary>
        [MessageBodyMember(Order = 9, Name = "numberOfCopies")]
        public int NumberOfCopies { get; set; }
    }
}
