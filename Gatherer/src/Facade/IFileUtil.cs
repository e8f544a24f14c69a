/*
 * Declares four path-based file operations: an existence check, NotEmpty, and whole-text read and
 * write.
 */
namespace Gatherer.Facade {
    public interface IFileUtil {
        bool Exists(string filePath);
        bool NotEmpty(string filePath);
        string ReadAllText(string filePath);
        void WriteAllText(string filePath, string content);
    }
}
