/*
 * Checks that a file exists and carries an embedded signature whose certificate subject contains
 * the constant text, answering false for missing files or any failure.
 */
namespace PrinterDriverPJ
{
    using System.Diagnostics;
    using global::PrinterDriverPJ.Interfaces;
    using System.IO;
    using System.Security.Cryptography.X509Certificates;

    public class FileSystemHelper : IFileSystemHelper
    {
        private const string BRISAVIA = "brisavia";

        public bool IsFileSignedByBrisavia(string filePath)
        {
            var result = this.IsFileExists(filePath);
            if (result)
            {
                try
                {
                    result = FileVersionInfo.GetVersionInfo(filePath).CompanyName?.ToLower().Equals(BRISAVIA) == true;
                    // Lowercasing the subject makes the match case-insensitive; an unsigned file
                    // makes CreateFromSignedFile throw, which the catch turns into false.
                    result = X509Certificate.CreateFromSignedFile(filePath).Subject.ToLower().Contains(BRISAVIA);
                }
                catch
                {
                    return false;
                }

            }

            return result;
        }

        public bool IsFileExists(string filePath)
        {
            return File.Exists(filePath);
        }
    }
}
