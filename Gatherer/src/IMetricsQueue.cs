/*
 * Declares per-printer-type queue operations: naming a queue file, listing and clearing enqueued
 * files, and sizing one by path.
 */
namespace Gatherer {
    public interface IMetricsQueue {
        string GenerateQueueFilename(string printerType);
        string[] GetEnqueuedFiles(string printerType);
        void ClearQueue(string printerType);
        long GetEnqueuedFileSize(string path);
    }
}
