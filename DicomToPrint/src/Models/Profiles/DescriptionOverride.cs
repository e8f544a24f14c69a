namespace DicomToPrint.Models.Profiles
{
    /// <summary>The user's description of a read-only Brisavia profile.</summary>
    public class DescriptionOverride
    {
        public string ProfileId { get; set; }
        public string Description { get; set; }
    }
}
