/*
 * Holds fixed ZeroMQ transport settings: the endpoint, an event port, send and receive watermarks,
 * linger and a send-check value. Every constructor chains into the full one. The full constructor
 * replaces missing watermarks and send-check values with defaults but leaves linger nullable.
 * UserConfig builds a config whose endpoint comes from a loaded per-product client file and whose
 * tuning values come from a default config.
 */
namespace AlveRiaClient
{
    public class ZmqTransportConfig
    {
        #region Properties
        /// <summary>
        /// The loader runs first; a null result throws ZmqTransportConfigException with the product
        /// and client id. defaultConfig must be non-null, because its tuning values are read
        /// afterwards. cleanUp is passed straight to the loader.
        /// </summary>
        public static ZmqTransportConfig UserConfig(ZmqTransportConfig defaultConfig, string product, string clientId, bool cleanUp)
        {
            var clientConfig = Config.JsonZmqClientConfig.LoadClientConfig(product, clientId, cleanUp);
            if (clientConfig == null)
            {
                throw new ZmqTransportConfigException("Failed to load UserConfig for:" + product + " client:" + clientId, product, clientId);
            }
            return new ZmqTransportConfig(clientConfig.TransportProtocol, clientConfig.Host, clientConfig.Port, clientConfig.EventPort, defaultConfig.ReceiveHighWatermark,
                defaultConfig.SendHighWatermark, defaultConfig.Linger, defaultConfig.CheckForSendTimeout);
        }

        /// <summary>
        /// Fallback for both watermarks when the caller passes null.
        /// </summary>
        public const int DEFAULT_HIGH_WATERMARK = 1000;
        /// <summary>
        /// Fallback for CheckForSendTimeout when the caller passes null.
        /// </summary>
        public const int DEFAULT_SEND_CHECK = 100;

        /// <summary>
        /// Example: passing null for receiveHighWatermark, sendHighWatermark and
        /// checkForSendTimeout gives 1000, 1000 and 100, while a null linger stays null.
        /// </summary>
        public ZmqTransportConfig(string transportProtocol, string host, int port, int eventPort, int? receiveHighWatermark, int? sendHighWatermark, int? linger, int? checkForSendTimeout)
        {
            Host = host;
            Port = port;
            EventPort = eventPort;
            ReceiveHighWatermark = receiveHighWatermark.HasValue ? receiveHighWatermark.Value : DEFAULT_HIGH_WATERMARK;
            SendHighWatermark = sendHighWatermark.HasValue ? sendHighWatermark.Value : DEFAULT_HIGH_WATERMARK;
            CheckForSendTimeout = checkForSendTimeout.HasValue ? checkForSendTimeout.Value : DEFAULT_SEND_CHECK;
            TransportProtocol = transportProtocol;
            Linger = linger;
        }
        /// <summary>
        /// Same as the full constructor with linger left null.
        /// </summary>
        public ZmqTransportConfig(string transportProtocol, string host, int port, int eventPort, int? receiveHighWatermark, int? sendHighWatermark, int? checkForSendTimeout)
            : this(transportProtocol, host, port, eventPort, receiveHighWatermark, sendHighWatermark, null, checkForSendTimeout)
        {
        }

        /// <summary>
        /// Endpoint-only form: EventPort becomes -1, and the watermarks and send check fall back to
        /// 1000, 1000 and 100.
        /// </summary>
        public ZmqTransportConfig(string transportProtocol, string host, int port, int? linger)
            : this(transportProtocol, host, port, -1, null, null, linger, null)
        {
        }

        /// <summary>
        /// Only the constructor sets the properties, so an instance keeps its values once built.
        /// </summary>
        public string TransportProtocol
        {
            get;
            private set;
        }
        public string Host
        {
            get;
            private set;
        }
        public int Port
        {
            get;
            private set;
        }
        public int EventPort
        {
            get;
            private set;
        }
        public int ReceiveHighWatermark
        {
            get;
            private set;
        }
        public int SendHighWatermark
        {
            get;
            private set;
        }
        public int CheckForSendTimeout
        {
            get;
            private set;
        }
        /// <summary>
        /// Unlike the other tuning values, linger gets no default and may be null.
        /// </summary>
        public int? Linger
        {
            get;
            private set;
        }
        #endregion
    }
}
