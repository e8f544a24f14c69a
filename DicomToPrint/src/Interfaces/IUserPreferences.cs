namespace DicomToPrint.Interfaces
{
    /// <summary>
    /// Wraps reads/writes of user preference settings such as
    /// the last-used input folder, so ViewModels remain framework-agnostic.
    /// </summary>
    public interface IUserPreferences
    {
        /// <summary>
        /// Assigning the property alone does not persist it; call Save.
        /// </summary>
        string InputFolderPath { get; set; }

        void Save();
    }
}
