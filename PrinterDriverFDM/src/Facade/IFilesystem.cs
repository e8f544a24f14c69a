/*
 * Abstracts file deletion, copying, stream opening and existence checks behind an interface that
 * callers can substitute.
 */
using System.IO;

namespace PrinterDriverFDM.Facade
{
    public interface IFilesystem
    {
        void Delete(string filePath);
        bool Copy(string file, string dstFile);
        Stream OpenFileStream(string filePath, FileMode mode);
        StreamWriter OpenWriteStream(string filePath);
        bool Exists(string filePath);
    }
}
