namespace PJService.Data.Messages
{
    public class CalibrateGeoStoreRequest
    {
        /// <summary>
        /// image full path of pattern (can be scanned or simulated)
        /// </summary>
        public string PatternImagePath { get; set; }

        /// <summary>
        /// The numeric codes are not defined here.
        /// </summary>
        public int calibrationStatus { get; set; }
    }
}
