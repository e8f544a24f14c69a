/*
 * Checks whether an IP address or host name answers a ping, and retries before giving up. Both
 * CouldBeReached overloads create and dispose a Ping, wrap the target in IpOrHost and pass it to
 * SendPing, which returns true on the first reply with Success status. A failed check is logged:
 * timeouts and unreachable statuses as warnings, and any other status or a try that threw as an
 * error. Every request sends the same static payload, which the static constructor builds once.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using NLog;

namespace PrinterService.NetworkUtilities
{
    public class NetworkUtility
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// These statuses mean the target is only offline or out of reach, so a final reply with
        /// one of them is logged as a warning, not an error.
        /// </summary>
        private static readonly List<IPStatus> NonErrorStatusList = new List<IPStatus> {
            IPStatus.TimedOut,
            IPStatus.DestinationHostUnreachable,
            IPStatus.DestinationNetworkUnreachable
        };

        public const short Default_TTL = 128;

        /// <summary>
        /// Default Ping timeout
        /// </summary>
        private const int DefaultPingTimeout = 5000;

        /// <summary>
        /// Specifies the size of a Ping packet
        /// </summary>
        private const int DefaultSendBufferSize = 32;

        /// <summary>
        /// Default Ping packet
        /// </summary>
        private static readonly byte[] DefaultSendBuffer;

        /// <summary>
        /// Specifies how many retries will perform before confirm it is that dead...
        /// </summary>
        private const int NPingTries = 3;

        /// <summary>
        /// Exactly one member is set, and the constructor used decides which. ToString returns
        /// whichever one is set, for the log message.
        /// </summary>
        class IpOrHost
        {
            public IPAddress IpAddress { get; private set; }
            public string Host { get; private set; }
            public IpOrHost(IPAddress ipAddress) { IpAddress = ipAddress; }
            public IpOrHost(string host) { Host = host; }

            public override string ToString()
            {
                return Host ?? IpAddress.ToString();
            }
        }

        static NetworkUtility()
        {
            DefaultSendBuffer = new byte[DefaultSendBufferSize];

            for (int idx = 0; idx < DefaultSendBufferSize; ++idx)
            {
                // Fills the payload with a run of 23 byte values that repeats: index 0 gets 97,
                // index 22 gets 119, and index 23 wraps back to 97.
                DefaultSendBuffer[idx] = (byte)(97 + (idx % 23));
            }
        }

        private static bool SendPing(Ping pinger, IpOrHost ipOrHost, int pingTimeout, int pingTries, int ttl)
        {
            var triesNumber = Math.Max(pingTries, 1); // ensure number of tries is at least 1
            // The second argument sets DontFragment, so a packet too large for the path fails
            // instead of being split.
            var pingOptions = new PingOptions(ttl, true);

            // Declared outside the loop so that the last try's reply is still available for the
            // log message after the loop ends.
            PingReply pingReply = null;
            for (var attempt = 0; attempt < triesNumber; ++attempt)
            {
                try
                {
                    if (ipOrHost.IpAddress != null)
                    {
                        pingReply = pinger.Send(ipOrHost.IpAddress, pingTimeout, DefaultSendBuffer, pingOptions);
                    }
                    else
                    {
                        pingReply = pinger.Send(ipOrHost.Host, pingTimeout, DefaultSendBuffer, pingOptions);
                    }
                }
                catch (Exception e) when (e is PingException || e is SocketException)
                {
                    // The host name could not be resolved or the ping could not be sent, so this
                    // try counts as failed.
                    pingReply = null;
                }

                // check result
                if (pingReply != null && pingReply.Status == IPStatus.Success)
                {
                    return true;
                }
            }

            // Only the last reply's status is reported; a try that could not be sent leaves no
            // reply.
            String msg = "CSC: Can't ping address:" + ipOrHost + " result:" + (pingReply != null ? pingReply.Status.ToString() : "Unknown after " + triesNumber + " attempts.");

            if (pingReply != null && NonErrorStatusList.Contains(pingReply.Status))
            {
                Logger.Warn(msg);
            }
            else
            {
                Logger.Error(msg);
            }

            return false;
        }

        /// <summary>
        /// With the defaults, an unreachable target is tried three times for up to 5000 ms each, so
        /// the call can block for about 15 seconds. SendPing takes the timeout before the tries,
        /// which is the reverse of the order in this signature.
        /// </summary>
        public static bool CouldBeReached(IPAddress ipAddr, int ttl = Default_TTL, int pingTries = NPingTries, int pingTimeout = DefaultPingTimeout)
        {
            using (Ping pinger = new Ping())
            {
                return SendPing(pinger, new IpOrHost(ipAddr), pingTimeout, pingTries, ttl);
            }
        }

        public static bool CouldBeReached(string host, int ttl = Default_TTL, int pingTries = NPingTries, int pingTimeout = DefaultPingTimeout)
        {
            using (Ping pinger = new Ping())
            {
                return SendPing(pinger, new IpOrHost(host), pingTimeout, pingTries, ttl);
            }
        }
    }
}
