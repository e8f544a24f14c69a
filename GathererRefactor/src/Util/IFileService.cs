/*
 * Wraps file access: existence and non-empty checks, whole-file text and byte reads and writes,
 * and opening a file for reading.
 */
using System.IO;

namespace GathererRefactor.Util
{
    public interface IFileService
    {
        bool Exists(string filePath);
        bool NotEmpty(string filePath);
        string ReadAllText(string filePath);
        void WriteAllText(string filePath, string content);

        FileStream OpenRead(string filePath);

        void WriteAllBytes(string filePath, byte[] bytes);
        byte[] ReadAllBytes(string filePath);
    }
}
