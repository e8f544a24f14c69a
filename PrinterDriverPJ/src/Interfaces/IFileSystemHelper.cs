/*
 * Declares two boolean file checks: whether a file exists and whether it is signed.
 */
namespace PrinterDriverPJ.Interfaces
{
    public interface IFileSystemHelper
    {        
        bool IsFileExists(string filePath);
        bool IsFileSignedByBrisavia(string filePath);
    }
}
