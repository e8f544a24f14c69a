/*
 * Times a block of code: Measure starts a stopwatch, and Dispose stops it and logs the message
 * with the elapsed seconds at Info level, so a using statement brackets the measured code.
 */
using System;
using System.Diagnostics;
using Common.LoggerWrapper;

namespace PJService.Utils
{
    public class StopWatcher : IDisposable
    {
        private readonly Stopwatch stopWatch;
        private readonly string message;

        public static StopWatcher Measure(string message) { return new StopWatcher(message); }

        private StopWatcher(string message)
        {
            this.message = message;
            stopWatch = Stopwatch.StartNew();
        }

        public void Dispose()
        {
            stopWatch.Stop();
            Logger.Instance.Info($"{message}: {stopWatch.Elapsed.TotalSeconds} seconds");
        }
    }
}
