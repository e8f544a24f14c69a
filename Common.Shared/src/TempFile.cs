/*
 * Owns a temporary file path. Dispose deletes the file through SafeDelete unless Move has
 * succeeded. Move is allowed once, and if fileSystem.Move throws, the flag stays false, so Dispose
 * still deletes the original path.
 */
using System;

namespace Common.Shared
{
    public class TempFile : ITempFile, IDisposable
    {
        private readonly IFileSystem fileSystem;

        private bool wasFileMoved;

        public TempFile(IFileSystem fileSystem, string filePath)
        {
            this.fileSystem = fileSystem;
            this.FilePath = filePath;
            this.wasFileMoved = false;
        }

        public string FilePath { get; }

        public void Move(string newFilePath)
        {
            if (wasFileMoved)
            {
                throw new InvalidOperationException("The temp file was already moved and cannot be moved again");
            }

            fileSystem.Move(FilePath, newFilePath);
            wasFileMoved = true;
        }

        public void Dispose()
        {
            if (!wasFileMoved)
            {
                fileSystem.SafeDelete(FilePath);
            }
        }
    }
}
