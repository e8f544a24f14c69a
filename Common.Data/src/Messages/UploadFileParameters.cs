using System;
using System.ServiceModel;
using System.IO;

namespace Common.Data.Messages
{
    /// <summary>
    /// Message contract for UploadFile operation.
    /// This message contract contains both a file name and a stream that holds the contents of the file.
    /// </summary>
    [MessageContract]
    public class UploadFileParameters : IDisposable
    {
        /// <summary>
        /// The mac address of the PC machine that the tray is authored on.
        /// </summary>
        [MessageHeader(Name = "macAddress")]
        public string MacAddress { get; set; }

        /// <summary>
        /// The name of the file to receive.
        /// </summary>
        [MessageHeader(MustUnderstand = true, Name = "fileName")]
        public string FileName { get; set; }

        /// <summary>
        /// The file contents.
        /// </summary>
        [MessageBodyMember(Name = "fileStream")]
        public Stream FileStream { get; set; }

        /// <summary>
        /// The file checksum.
        /// </summary>
        [MessageHeader(Name = "fileCheckSum")]
        public string FileCheckSum { get; set; }

        /// <summary>
        /// The Object file type key
        /// </summary>
        [MessageHeader(Name = "fileTypeKey")]
        public string FileTypeKey { get; set; }

        /// <summary>
        /// The file size.
        /// </summary>
        [MessageHeader(Name = "fileSize")]
        public long FileSize { get; set; }

        #region IDisposable Member

        /// <summary>
        /// Implement the IDisposable interface method.
        /// </summary>
        public void Dispose()
        {
            // Dispose may run more than once; clearing the reference after closing makes later
            // calls do nothing.
            if (FileStream != null)
            {
                FileStream.Close();
                FileStream = null;
            }
        }
        #endregion
    }
}
