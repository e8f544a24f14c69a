/*
 * Thin System.IO wrappers behind IFileSystemService. The default output folder is the input folder
 * joined with the configured subfolder name, and CreateDirectory leaves an existing directory as
 * it is.
 */
using DicomToPrint.Interfaces;
using System.IO;

namespace DicomToPrint.Services
{
    public sealed class FileSystemService : IFileSystemService
    {
        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        public string GetDefaultOutputPath(string inputFolderPath)
        {
            return Path.Combine(inputFolderPath, DicomToPrintConsts.DefaultOutputSubfolderName);
        }
    }
}
