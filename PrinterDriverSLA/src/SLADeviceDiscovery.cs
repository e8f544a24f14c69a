/*
 * Listens for UDP beacons on the configured port and key, and raises DeviceAdded once for each
 * printer UID it has not seen before. One shared instance is reached through Instance. Its
 * constructor sets the port and hooks the probe's update event, and Start and Stop drive the
 * probe. Beacons are turned into SLADeviceInfo by SLAMapper. Seen UIDs are never removed, so a
 * printer that leaves and returns is not reported again.
 */
using System;
using BeaconLib;
using System.Collections.Generic;
using NLog;

namespace PrinterDriverSLA
{
    public class SLADeviceDiscovery
    {
        private Dictionary<string, SLADeviceInfo> _onlinePrinters;
        public event EventHandler<SLADeviceDiscoveryEventArgs> DeviceAdded = 
            delegate { };

        private static SLADeviceDiscovery _instance;
        /// <summary>
        /// The instance is created on first access and reused after that.
        /// </summary>
        public static SLADeviceDiscovery Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SLADeviceDiscovery();
                }

                return _instance;
            }
        }

        private readonly Probe _probe = new Probe(SLADriverSettings.DiscoveryKey);
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// If configuring the port throws, the error is only logged. The dictionary then stays null
        /// and the probe's event is not hooked, so no device is reported.
        /// </summary>
        public SLADeviceDiscovery()
        {
            try
            {
                Beacon.ConfigureDiscoveryPort(SLADriverSettings.DiscoveryPort);
                _onlinePrinters = new Dictionary<string, SLADeviceInfo>();
                _probe.BeaconsUpdated += Probe_BeaconsUpdated;
            }
            catch (Exception e)
            {
                _logger.Info(e, "Couldn't configure beaconing.");
            }
        }
        
        /// <summary>
        /// Each location is handled on its own: a failure on one is logged and the loop goes on to
        /// the next.
        /// </summary>
        private void Probe_BeaconsUpdated(IEnumerable<BeaconLocation> beaconLocations)
        {
            foreach (var beaconLocation in beaconLocations)
            {
                SLADeviceInfo deviceInfo = null;
                try
                {
                    deviceInfo = SLAMapper.ToDeviceInfo(beaconLocation);
                    // Two beacons from the same printer carry the same UID, so the second one is
                    // skipped here and DeviceAdded fires once.
                    if (_onlinePrinters.ContainsKey(deviceInfo.UID))
                    {
                        continue;
                    }
                    // The event is raised before the UID is recorded. If a handler throws, the UID
                    // is not added, and the printer is offered again on the next beacon update.
                    DeviceAdded(this, new SLADeviceDiscoveryEventArgs(deviceInfo));
                    _onlinePrinters.Add(deviceInfo.UID, deviceInfo);
                }
                catch (System.ServiceModel.EndpointNotFoundException)
                {
                    _logger.Info("SLA Printer API at " + deviceInfo?.IP + " not responding");
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                }
            }
        }
        
        public void Start()
        {
            if (_probe != null)
            {
                try
                {
                    _probe.Start();
                    _logger.Info("SLA discovery probe started");
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Failed to start beaconing");
                }
            }
        }

        /// <summary>
        /// Stop also disposes the probe.
        /// </summary>
        public void Stop()
        {
            try
            {
                _probe?.Stop();
                _probe?.Dispose();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to stop SLA beaconing.");
            }
        }
    }

    /// <summary>
    /// Carries the newly seen device to DeviceAdded handlers; the constructor sets Device.
    /// </summary>
    public class SLADeviceDiscoveryEventArgs : EventArgs
    {
        public SLADeviceInfo Device { get; protected set; }

        public SLADeviceDiscoveryEventArgs(SLADeviceInfo device)
        {
            Device = device;
        }
    }
}
