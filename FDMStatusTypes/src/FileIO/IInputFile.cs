using System.IO;

namespace FDMStatusTypes.FileIO
{
    /// <summary>
    /// Readable file abstraction exposing a stream for reading and the file size.
    /// </summary>
    public interface IInputFile : IFile
    {
        /// <summary>
        /// Get a stream of the input file, that can be used for reading.
        /// </summary>
        Stream CreateInputStream();

        /// <summary>
        /// The size of the file.
        /// </summary>
        long Length { get; }
    }
}
