namespace DicomToPrint.Models.Profiles
{
    /// <summary>The profile the user chose as default for one kVp.</summary>
    public class DefaultSelection
    {
        public int CtTubeVoltage { get; set; }
        public string ProfileId { get; set; }
    }
}
