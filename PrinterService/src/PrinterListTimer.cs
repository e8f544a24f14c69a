/*
 * Base for jobs that act on a printer list at a fixed interval. A System.Timers.Timer raises
 * Elapsed on a thread-pool thread, which calls the subclass's PerformOperationOnList.
 */
using System.Timers;

namespace PrinterService
{
    internal abstract class PrinterListTimer
    {
        private readonly IPrinterList _printerList;
        private readonly Timer _timer;
        private readonly int _intervalMs;

        protected PrinterListTimer(IPrinterList printerList, int intervalMs)
        {
            _printerList = printerList;
            _timer = new Timer();
            _intervalMs = intervalMs;
        }

        public string Name => _printerList.Name;

        /// <summary>
        /// The interval is applied when the timer starts. Each call attaches another Elapsed
        /// handler.
        /// </summary>
        public void StartTimer()
        {
            _timer.Interval = _intervalMs;
            _timer.Start();
            _timer.Elapsed += OnTimerElapsed;
        }

        /// <summary>
        /// Stopping halts further ticks but leaves the handler attached, and a tick already running
        /// carries on.
        /// </summary>
        public void StopTimer()
        {
            _timer.Stop();
        }

        protected IPrinterList PrinterList()
        {
            return _printerList;
        }

        protected abstract void PerformOperationOnList();

        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            PerformOperationOnList();
        }
    }
}
