/*
 * Contract for a writable file: a space check, a sized output stream and a copy to a path.
 */
using System.IO;

namespace FDMStatusTypes.FileIO
{
    public interface IOutputFile : IFile
    {
        bool HasEnoughSpace(int fileSize);

        Stream CreateOutputStream(int size);

        void Copy(string path);
    }
}
