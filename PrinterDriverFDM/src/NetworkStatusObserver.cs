using System.Linq;
using System.Net.NetworkInformation;
using System.Timers;

namespace PrinterDriverFDM
{
    /// <summary>
    /// detects network status changes, e.g. cable plugged in/out, by comparing periodically the state
    /// of the network interfaces.
    /// </summary>
    internal class NetworkStatusObserver
    {
        public event System.EventHandler<System.EventArgs> NetworkChanged;

        /// <summary>
        /// timer for network status polling
        /// </summary>
        private readonly System.Timers.Timer _timer = new System.Timers.Timer();

        /// <summary>
        /// state of the network interfaces the last time we checked
        /// </summary>
        private NetworkInterface[] _oldInterfaces;

        /// <summary>
        /// is the timer supposed to be stopped?
        /// </summary>
        private volatile bool _requestStop = false;

        /// <summary>interval of the network status polling in milliseconds.</summary>
        private const int CheckNetworkStatusInterval = 10000;

        /// <summary>
        /// default constructor, initializing the timer for polling.
        /// </summary>
        public NetworkStatusObserver()
        {
            _timer.Interval = CheckNetworkStatusInterval;
            _timer.Elapsed += OnTimerElapsed;
            // The timer fires once per Start, and the handler restarts it, so a slow check can
            // never overlap the next one.
            _timer.AutoReset = false;
        }

        /// <summary>
        /// (re-)starts polling the network status, taking the current state of the network interfaces as reference.
        /// </summary>
        public void Start()
        {
            _requestStop = false;
            // The snapshot taken here is the baseline, so changes made before Start are never
            // reported.
            _oldInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            _timer.Start();
        }

        /// <summary>
        /// stops polling the network status. A check that is already running still completes.
        /// </summary>
        public void Stop()
        {
            _requestStop = true;
            _timer.Stop();
        }

        /// <summary>
        /// event handler for the polling timer tick.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            UpdateNetworkStatus();

            //reschedule if polling is still desired.
            if (!_requestStop)
            {
                // Restarting after the check keeps ten seconds between the end of one check and
                // the start of the next.
                _timer.Start();
            }
        }

        /// <summary>
        /// called every time the polling timer fires. detects changes of the network status and calls RaiseNetworkChanged
        /// as appropriate.
        /// </summary>
        private void UpdateNetworkStatus()
        {
            NetworkInterface[] newInterfaces;
            try
            {
                newInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            }
            catch (NetworkInformationException)
            {
                // If the query fails, the old snapshot is kept and no event is raised for this
                // round.
                return;
            }

            var changed = newInterfaces.Length != _oldInterfaces.Length;
            if (!changed)
            {
                // Compares by position, so the same interfaces returned in a new order also count
                // as a change.
                changed = _oldInterfaces.Where((t, i) => t.Name != newInterfaces[i].Name || t.OperationalStatus != newInterfaces[i].OperationalStatus).Any();
            }

            //save the new state for next check
            _oldInterfaces = newInterfaces;

            //notify the user of this object if a change has taken place
            if (changed)
            {
                RaiseNetworkChanged();
            }
        }

        /// <summary>
        /// invokes the NetworkChanged event.
        /// </summary>
        private void RaiseNetworkChanged()
        {
            // Sent with null event arguments, on a timer thread rather than the caller's thread.
            NetworkChanged?.Invoke(this, null);
        }
    }
}
