/*
 * Declares opening an IZip either from a file path or from a stream.
 */
using System.IO;

namespace Gatherer.Facade {
    public interface IZipFactory {
        IZip Open(string filePath);
        IZip Open(Stream stream);
    }
}
