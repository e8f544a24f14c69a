/*
 * Holds a named system mutex for the printing loop while an instance lives, so code between
 * construction and Dispose runs exclusively with any other holder of that name, even in another
 * process. The constructor waits for ownership, and Dispose releases the mutex only if ownership
 * was gained.
 */
using Common.LoggerWrapper;
using System;
using System.Threading;

namespace Common.Shared
{
    public class PrintingLoopLock : IDisposable
    {
        const string PrintingLoopMutexName = "170E8C5F-954D-4847-8C81-97405C31FB5C";

        Mutex printingLoopMutex;
        bool owned;

        public PrintingLoopLock(int millisecondsTimeout = int.MinValue)
        {
            try
            {
                this.printingLoopMutex = new Mutex(true, PrintingLoopMutexName, out this.owned);
                if (!this.owned)
                {
                    // int.MinValue means no timeout was given, so the wait is unbounded; a timed
                    // wait that expires leaves owned false.
                    if (millisecondsTimeout == int.MinValue)
                    {
                        this.owned = this.printingLoopMutex.WaitOne();
                    }
                    else
                    {
                        this.owned = this.printingLoopMutex.WaitOne(millisecondsTimeout);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Fatal("Could not create the printing loop MUTEX", e);
                throw;
            }
        }

        public PrintingLoopLock(TimeSpan timeToWait) : this((int)timeToWait.TotalMilliseconds) { }

        public void Dispose()
        {
            if (this.owned)
            {
                this.printingLoopMutex.ReleaseMutex();
            }
            this.printingLoopMutex = null;
        }
    }
}
