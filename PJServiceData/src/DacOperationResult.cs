using Common.Data.Enums;

namespace PJService.Data
{
    /// <summary>
    /// The result of calling a command against DAC (Halftone, Estimation)
    /// </summary>
    public class DacOperationResult
    {
        /// <summary>
        /// The default assumes 100 slices and success, with no image and an empty path.
        /// </summary>
        public DacOperationResult() : this(0, 100, null, "", DacErrorCode.SUCCESS) { }

        /// <summary>
        /// SliceImage is not set here; only the raw bytes and the folder path are taken.
        /// </summary>
        public DacOperationResult(int sessionId, int numberOfAllSlicesInShell, byte[] sliceImage, string sliceImagesPath, DacErrorCode dACErrorCode)
        {
            SessionId = sessionId;
            NumberOfSlices = numberOfAllSlicesInShell;
            SliceImagePj = sliceImage;
            SliceImagesPath = sliceImagesPath;
            DacErrorCode = dACErrorCode;
        }

        /// <summary>
        /// The DAC session ID
        /// </summary>
        public int SessionId { get; set; }
        /// <summary>
        /// The number of all slices in the modulating shell
        /// </summary>
        public int NumberOfSlices { get; set; }
        /// <summary>
        /// The slice image
        /// </summary>
        public byte[] SliceImagePj { get; set; }
        /// <summary>
        /// The base64 byte encoded png image
        /// </summary>
        public string SliceImage { get; set; }
        /// <summary>
        /// Path of folder with one slice image per color only for composite slices
        /// </summary>
        public string SliceImagesPath { get; set; }

        /// <summary>
        /// The error code result from the DAC estimation command
        /// </summary>
        public DacErrorCode DacErrorCode { get; set; }
    }
}
