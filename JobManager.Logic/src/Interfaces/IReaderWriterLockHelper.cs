/*
 * Contract for acquiring a reader or writer lock on a given ReaderWriterLock, waiting up to a
 * timeout and returning an IDisposable handle.
 */
using System;
using System.Threading;

namespace JobManager.Logic.Interfaces
{
    public interface IReaderWriterLockHelper
    {
        IDisposable AcquireReaderLock(ReaderWriterLock rwLock, TimeSpan waitFor);

        IDisposable AcquireWriterLock(ReaderWriterLock rwLock, TimeSpan waitFor);
    }
}
