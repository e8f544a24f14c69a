namespace DicomToPrint.Interfaces
{
    /// <summary>
    /// Used by the UI layer for directory-existence checks and default folder derivation,
    /// keeping all File/Directory calls out of ViewModels/code-behind.
    /// </summary>
    public interface IFileSystemService
    {
        bool DirectoryExists(string path);

        void CreateDirectory(string path);

        /// <summary>
        /// Derives an output folder from the input folder path.
        /// </summary>
        string GetDefaultOutputPath(string inputFolderPath);
    }
}
