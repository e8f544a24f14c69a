/*
 * Implements IFilesystem directly over System.IO, with virtual members that a subclass can
 * override.
 */
using System.IO;
using PrinterDriverFDM.Facade;

namespace PrinterDriverFDM
{
    public class Filesystem : IFilesystem
    {
        public virtual void Delete(string filePath)
        {
            // Null, empty or whitespace-only paths are skipped rather than passed to File.Delete.
            if (!string.IsNullOrWhiteSpace(filePath))
            {
                File.Delete(filePath);
            }
        }

        public virtual bool Copy(string file, string dstFile)
        {
            // When the source is missing, nothing is copied and the method returns false.
            if (File.Exists(file))
            {
                // Ensure file is over-written if existing
                File.Copy(file, dstFile, true);
                return true;
            }
            return false;
        }

        public virtual Stream OpenFileStream(string filePath, FileMode mode)
        {
            return new FileStream(filePath, mode);
        }

        public virtual StreamWriter OpenWriteStream(string filePath)
        {
            var file = new FileInfo(filePath);

            // The parent directory is created first so that StreamWriter can open the file. An
            // existing file is overwritten.
            if (!file.Directory.Exists)
            {
                Directory.CreateDirectory(file.DirectoryName);
            }

            return new StreamWriter(filePath);
        }

        public virtual bool Exists(string filePath)
        {
            return File.Exists(filePath);
        }
    }
}
