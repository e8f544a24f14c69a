/*
 * Creates Zip instances from a file path or from an open stream, so callers depend on IZipFactory
 * rather than on Zip.
 */
using System.IO;

namespace Gatherer.Facade
{
    public class ZipFactory : IZipFactory
    {
        public IZip Open(string filePath)
        {
            return new Zip(filePath);
        }

        public IZip Open(Stream stream)
        {
            return new Zip(stream);
        }
    }
}
