/*
 * A disposable temp file that FileSystem.SaveTempFile returns after checksum verification.
 */
using System;

namespace Common.Shared
{
    public interface ITempFile : IDisposable
    {
        string FilePath { get; }
        void Move(string newFilePath);
    }
}
