namespace DicomToPrint.Models.Profiles
{
    /// <summary>
    /// An HU calibration profile for one CT tube voltage: the thresholds that separate tissue,
    /// mixing/coating and radio-opaque matter.
    /// </summary>
    public class Profile
    {
        public string Id { get; set; }
        public int CtTubeVoltage { get; set; }
        public int TissueMatrix { get; set; }
        public int RadioMatrix { get; set; }
        public int MixingCoating { get; set; }
        public string Description { get; set; }

        public Profile Clone()
        {
            return (Profile)MemberwiseClone();
        }
    }
}
