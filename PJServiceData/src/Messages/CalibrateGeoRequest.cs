namespace PJService.Data.Messages
{
    /// <summary>
    /// calibrateGeoRequest message
    /// </summary>
    public class CalibrateGeoRequest
    {

        /// <summary>
        /// image full path of grid (can be scanned or simulated)
        /// </summary>
        public string GridImagePath { get; set; }

        /// <summary>
        /// image full path of pattern (can be scanned or simulated)
        /// </summary>
        public string PatternImagePath { get; set; }

        /// <summary>
        /// output directory path
        /// </summary>
        public string OutputDir { get; set; }

        /// <summary>
        /// ScannerModel
        /// </summary>
        public string ScannerModel { get; set; }

        /// <summary>
        /// NumberOfSupportChannel is a ushort, so negative values cannot be sent.
        /// </summary>
        public ushort NumberOfSupportChannel { get; set; }

        public string[] MaterialChannels { get; set; }

        /// Decides whether using the first or the second algorithm.
        public bool UseML { get; set; }
    }
}
