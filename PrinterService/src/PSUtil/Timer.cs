/*
 * Wraps System.Timers.Timer behind ITimer and re-raises its Elapsed event with the original sender
 * and arguments. The interval is in milliseconds, and the inner timer keeps repeating until Stop
 * is called.
 */
using System;
using System.Timers;

namespace PrinterService.PSUtil
{
    public class Timer : ITimer, IDisposable
    {
        public event EventHandler Elapsed;

        private readonly System.Timers.Timer _timer;

        public Timer(double interval)
        {
            _timer = new System.Timers.Timer(interval);
            _timer.Elapsed += timerElapsed;
        }

        private void timerElapsed(object sender, ElapsedEventArgs e)
        {
            Elapsed?.Invoke(sender, e);
        }

        public void Start()
        {
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }

        public void Dispose()
        {
            // Removes the handler before disposing, so the inner timer no longer refers to this
            // wrapper.
            _timer.Elapsed -= timerElapsed;
            _timer.Dispose();
        }
    }
}
