namespace DicomToPrint.Models.Profiles
{
    /// <summary>A profile as the catalogue lists it: where it comes from and whether it is its kVp's default.</summary>
    public class ProfileEntry
    {
        public ProfileEntry(Profile profile, ProfileSource source, bool isReadOnly)
        {
            Profile = profile;
            Source = source;
            IsReadOnly = isReadOnly;
        }

        public Profile Profile { get; }
        public ProfileSource Source { get; }
        public bool IsReadOnly { get; }
        public bool IsDefault { get; set; }
    }
}
