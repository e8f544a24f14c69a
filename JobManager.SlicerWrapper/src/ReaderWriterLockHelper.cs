using System;
using System.Threading;
using JobManager.Logic.Interfaces;
using Common.LoggerWrapper;

namespace JobManager.SlicerWrapper
{
    /// <summary>
    /// Hands out disposable lock holders so callers can release a ReaderWriterLock with a using
    /// block.
    /// </summary>
    public class ReaderWriterLockHelper : IReaderWriterLockHelper
    {
        public IDisposable AcquireReaderLock(ReaderWriterLock rwLock, TimeSpan waitFor)
        {
            return new ReaderLockHelper(rwLock, waitFor);
        }

        public IDisposable AcquireWriterLock(ReaderWriterLock rwLock, TimeSpan waitFor)
        {
            return new WriterLockHelper(rwLock, waitFor);
        }

        /// <summary>
        /// Acquire a writer lock, lock is auto released when object is disposed.
        /// </summary>
        private class WriterLockHelper : IDisposable
        {
            /// <summary>
            /// Set to null when the acquire times out, so Release never frees a lock this holder
            /// does not own.
            /// </summary>
            private ReaderWriterLock RWLock;

            /// <summary>
            /// Acquires a writer lock
            /// </summary>
            /// <param name="rwLock">The RW lock.</param>
            /// <param name="waitFor">The wait for lock.</param>
            internal WriterLockHelper(ReaderWriterLock rwLock, TimeSpan waitFor)
            {
                RWLock = rwLock;

                try
                {
                    RWLock.AcquireWriterLock(waitFor);
                }
                catch (System.ApplicationException exc)
                {
                    // log the error and pass it on to the caller
                    Logger.Instance.Fatal("Failed to acquire write lock ", exc.Message );
                    // Clearing the field marks the lock as not held; the caller's block does not
                    // run without the writer lock.
                    RWLock = null;
                    throw;
                }
            }

            /// <summary>
            /// Releases the Writer lock
            /// </summary>
            private void Release()
            {
                // Calling ReleaseWriterLock without holding the lock throws, so a holder whose
                // acquire failed must skip it.
                if (RWLock != null)
                {
                    RWLock.ReleaseWriterLock();
                }
                // Clearing after release makes a second Dispose a no-op instead of a second
                // release.
                RWLock = null;
            }

            public void Dispose()
            {
                Release();
            }
        }
        /// <summary>
        /// Acquire a reader lock, lock is auto released when object is disposed.
        /// </summary>
        private class ReaderLockHelper : IDisposable
        {
            private ReaderWriterLock RWLock;
            
             /// <summary>
            /// Acquires a reader lock
            /// </summary>
            /// <param name="rwLock">The RW lock.</param>
            /// <param name="waitFor">The wait for lock.</param>
            internal ReaderLockHelper(ReaderWriterLock rwLock, TimeSpan waitFor)
            {
                RWLock = rwLock;

                try
                {
                    RWLock.AcquireReaderLock(waitFor);
                }
                catch (System.ApplicationException exc)
                {
                    // log the error and pass it on to the caller
                    Logger.Instance.Fatal("Failed to acquire reader lock ", exc.Message);
                    // As with the writer holder, null means not held, and the caller does not
                    // carry on unprotected.
                    RWLock = null;
                    throw;
                }
            }

            /// <summary>
            /// Releases the Reader lock
            /// </summary>
            private void Release()
            {
                // Unlike the writer holder, release failures here are logged and swallowed, so
                // Dispose does not throw from this step.
                try
                {
                    if (RWLock != null)
                    {
                        RWLock.ReleaseReaderLock();
                    }
                }
                catch (Exception exc)
                {
                    Logger.Instance.Fatal("Failed to release reader lock ", exc.Message);
                }
                RWLock = null;
            }

            public void Dispose()
            {
                Release();
            }
        }
    }
}
