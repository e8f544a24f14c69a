namespace DicomToPrint.Models
{
    /// <summary>
    /// The calibration values a run hands to the engine: the profile's kVp as scan power and its
    /// HU thresholds.
    /// </summary>
    public class ProfileDetails
    {
        public int ScanPower { get; set; }
        public int TissueMatrix { get; set; }
        public int RadioMatrix { get; set; }
        public int MixingCoating { get; set; }
    }
}
