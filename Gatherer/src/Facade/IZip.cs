/*
 * Declares zip operations for adding files or text entries, getting a path and deleting;
 * implementations are disposable.
 */
using System;

namespace Gatherer.Facade {
    public interface IZip: IDisposable {
        void AddFileToZip(string filePath);
        string GetPath();
        void Delete();
        void CreateFileToZip(string fileName, string contents);
    }
}
