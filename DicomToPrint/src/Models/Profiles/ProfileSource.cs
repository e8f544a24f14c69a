namespace DicomToPrint.Models.Profiles
{
    /// <summary>
    /// Identifies whether a profile entry originated from the read-only
    /// Brisavia preinstalled catalogue or from the user-editable library.
    /// </summary>
    public enum ProfileSource
    {
        /// <summary>
        /// Brisavia is the first member and therefore the default value.
        /// </summary>
        Brisavia,
        Custom
    }
}
