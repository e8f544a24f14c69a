/*
 * Message contract whose body carries a tray image string and a success flag; the unattributed
 * byte array is not in the body.
 */
using System.ServiceModel;

namespace Common.Data.Helpers.General
{
    [MessageContract]
    public class TrayImageResult
    {
        public byte[] TrayImageSlicer { get; set; }

        [MessageBodyMember(Name = "trayImage")]
        public string TrayImage { get; set; }

        [MessageBodyMember(Name = "success")]
        public bool Success { get; set; }
    }
}
