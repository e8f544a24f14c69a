/*
 * Wraps a base configuration and picks free local TCP ports for the request, worker and event
 * endpoints. Probing starts from the base ports and steps by the base increment up to the base
 * maximum. The chosen ports are serialized to JSON and published through a TransportConfig file in
 * the user's local data folder. If publishing fails, the base transport settings are used
 * unchanged. Transports, PortIncrement and PortMax pass through to the base config, every setter
 * is ignored, and IsDynamic is always true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using AlveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;

namespace AlveRia.Config
{
    public abstract class DynamicServiceConfig<TC>  : IServiceConfig where TC : IServiceConfig
    {
        private readonly TransportConfig _transportConfigFile;
        private readonly TC _baseConfig;
        private readonly ZmqTransportConfig _transportConfig;

        /// <summary>
        /// Resolves both the given host and this machine's name. Returns true if any resolved host
        /// address is loopback or equals a local address. Any resolution failure is logged and
        /// yields false.
        /// </summary>
        public static bool IsLocalIpAddress(string host)
        {
            try
            {
                // get host IP addresses
                IPAddress[] hostIPs = Dns.GetHostAddresses(host);
                // get local IP addresses
                IPAddress[] localIPs = Dns.GetHostAddresses(Dns.GetHostName());

                // test if any host IP equals to any local IP or to localhost
                foreach (IPAddress hostIp in hostIPs)
                {
                    // is localhost
                    if (IPAddress.IsLoopback(hostIp)) return true;
                    // is local address
                    foreach (IPAddress localIp in localIPs)
                    {
                        if (hostIp.Equals(localIp)) return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error trying to check if ip is local:" + host);
            }
            return false;
        }

        private static void Close(Socket serverSocket)
        {
            try
            {
                serverSocket?.Close();
            }
            catch (Exception)
            {
                //Silent catch.
            }
        }

        /// <summary>
        /// Probes a port by binding an exclusive TCP socket to it on all IPv4 interfaces. A bind
        /// failure means the port is busy and returns false. The socket is disposed in every case,
        /// so the port is released again before the caller binds it.
        /// </summary>
        public static bool IsAvailable(int port)
        {
            try
            {
                var localEP = new IPEndPoint(IPAddress.Any, port);
                using (var serverSocket = new Socket(localEP.AddressFamily, SocketType.Stream, ProtocolType.Tcp))
                {
                    serverSocket.ExclusiveAddressUse = true;
                    try
                    {
                        serverSocket.Bind(localEP);
                    }
                    catch (SocketException)
                    {
                        //This is a particular port exception.
                        Close(serverSocket);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"Error checking for available configuration:{port}");
                return false;
            }
            return true;
        }


        public static int AvailablePort(int start, int portIncrement, int portMax)
        {
            // Values outside 1..65534 come back unchanged without probing; for example, a start of
            // 0 returns 0.
            if (start <= 0 || start >= 65535) return start;
            // Example: start 4536, increment 3, max 4635 tries 4536, 4539, … 4635 in turn. If
            // start already exceeds portMax, nothing is tried and the exception below is thrown.
            for (var portn = start; portn <= portMax; portn += portIncrement)
            {
                if (IsAvailable(portn))
                {
                    return portn;
                }
            }
            throw new Exception($"No Port available! start:{start} max:{portMax}");
        }

        /// <summary>
        /// Works like the public overload but also avoids ports listed in taken. After a clash,
        /// probing restarts one increment past the clashing port. Example: with 4536 already taken
        /// and a base of 4536 found free again, it clashes and probing resumes at 4539.
        /// </summary>
        private static int AvailablePort(int start, int portIncrement, int portMax, params int[] taken)
        {
            var portn = AvailablePort(start, portIncrement, portMax);
            // These bounds mirror the public overload's early return, so out-of-range results or a
            // non-positive increment are returned as they are instead of being re-probed.
            while (portIncrement > 0 && portn > 0 && portn < 65535 && Array.IndexOf(taken, portn) >= 0)
            {
                portn = AvailablePort(portn + portIncrement, portIncrement, portMax);
            }
            return portn;
        }

        public TC BaseConfig => _baseConfig;

        public bool IsDynamic
        {
            get { return true; }
            set { }
        }

        protected DynamicServiceConfig(TC baseConfig, string productName)
        {
            _baseConfig = baseConfig;
            // check to see if the ports are valid.
            var zmqBaseTransport = baseConfig.ZmqTransport;
            // A non-local host only causes an error log; the ports are still probed on this
            // machine.
            if (!IsLocalIpAddress(zmqBaseTransport.Host))
            {
                Logger.Error("Dynamic config is used for remote configuration:" + zmqBaseTransport.Host);
            }
            // Each port is probed separately, skipping any port already chosen for another one.
            var port = AvailablePort(zmqBaseTransport.Port, baseConfig.PortIncrement,
                baseConfig.PortMax);
            var wport = AvailablePort(zmqBaseTransport.WorkerPort, baseConfig.PortIncrement,
                baseConfig.PortMax, port);
            var eport = AvailablePort(zmqBaseTransport.EventPort, baseConfig.PortIncrement,
                baseConfig.PortMax, port, wport);

            // Host and protocol are copied from the base; only the three ports can differ.
            _transportConfig = new ZmqTransportConfig
            {
                Host = zmqBaseTransport.Host,
                Port = port,
                WorkerPort = wport,
                EventPort = eport,
                TransportProtocol = zmqBaseTransport.TransportProtocol
            };

            try
            {
                // The published file is named after the product with a .json extension, inside
                // that product's user-local path.
                var userDataDir = Util.Util.GetUserLocalPath(productName);
                var userTransportConfigFilePath = Path.Combine(userDataDir, productName + ".json");

                if (File.Exists(userTransportConfigFilePath))
                {
                    // Only logged; the constructor below opens the existing file and replaces
                    // its content.
                    Logger.Error("transport Config file already exists at: {0}", userTransportConfigFilePath);
                }
                //convert config to json
                var debugConfigJosn =
                    JObject.Parse(JsonConvert.SerializeObject(_transportConfig, Formatting.Indented));

                // TransportConfig rejects empty content. It keeps the file's handle referenced so
                // the file stays in place until StopSharing or process exit.
                _transportConfigFile = new TransportConfig(userTransportConfigFilePath, debugConfigJosn.ToString());
            }
            catch (Exception ex)
            {
                // Any failure here (path lookup, file access or handle add-ref) drops the
                // published file and falls back to the base ports, even though new ports were
                // already probed.
                Logger.Error(ex, "Error trying to save dynamic config options - rolling back to default.");
                _transportConfigFile = null;
                // The readonly field can still be reassigned here because this code is inside the
                // constructor.
                _transportConfig = zmqBaseTransport;
            }
        }

        /// <summary>
        /// Null when publishing failed. Calling StopSharing on it removes the file early; otherwise
        /// the exit and unload events do so.
        /// </summary>
        public TransportConfig TransportConfigFile => _transportConfigFile;

        public List<string> Transports
        {
            get { return _baseConfig.Transports; }
            set
            { }
        }

        public int PortIncrement
        {
            get { return _baseConfig.PortIncrement; }
            set
            { }
        }

        public int PortMax
        {
            get {  return _baseConfig.PortMax; }
            set
            { }
        }

        /// <summary>
        /// Returns the probed ports, or the base transport after a publishing failure.
        /// </summary>
        public ZmqTransportConfig ZmqTransport
        {
            get { return _transportConfig; }
            set
            { }
        }

        private static readonly Logger Logger = NLog.LogManager.GetLogger("DynamicServiceConfig");
    }
}
