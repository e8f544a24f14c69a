/*
 * Runs one lazily created WebSocket server that pushes progress reports as JSON to every connected
 * client. On first access the constructor reads a server address and two candidate ports from app
 * settings. It listens on the first port and moves to the second when the first raises a
 * SocketException, then sends the Fleck library's log output to the shared logger. Clients are
 * kept in a concurrent dictionary keyed by connection id, which the per-connection callbacks fill
 * and empty. ReportProgress broadcasts to whatever is registered at that moment, and Dispose
 * closes all connections before the server.
 */
namespace NotificationService
{
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.Net.Sockets;
    using System.Web.Script.Serialization;

    using Fleck;

    /// <summary>
    /// User notification service.
    /// Needed to implement real time event hooking.
    /// </summary>
    public class NotificationManager : IDisposable
    {
        /// <summary>
        /// Static instance of NotificationManager class.
        /// </summary>
        private static Lazy<NotificationManager> instance = new Lazy<NotificationManager>(() => new NotificationManager());

        /// <summary>
        /// Notification server.
        /// </summary>
        private WebSocketServer server;

        /// <summary>
        /// Client connections.
        /// </summary>
        private ConcurrentDictionary<string, IWebSocketConnection> sockets;

        /// <summary>
        /// Url that will be used by socket.
        /// </summary>
        private string url;

        /// <summary>
        /// Socket port number.
        /// </summary>
        private int port;

        /// <summary>
        /// Second socket port number.
        /// </summary>
        private int port2;

        /// <summary>
        /// Prevents a default instance of the NotificationManager class from being created.
        /// </summary>
        private NotificationManager()
        {
            this.sockets = new ConcurrentDictionary<string, IWebSocketConnection>();
            string serverUrl = string.Empty;

            // InitUrl runs outside the try blocks, so a port setting that int.Parse cannot read
            // escapes the constructor, and with it the first read of Instance.
            this.InitUrl();

            try
            {
                // The url holds a {0} port placeholder that string.Format fills here; if InitUrl
                // produced no placeholder, the port is simply not inserted.
                serverUrl = string.Format(this.url, this.port);
                this.StartServer(serverUrl);
            }
            catch (SocketException e)
            {
                // Only a SocketException, such as the port being in use, leads to the attempt on
                // port2; any other exception goes to the outer catch and no second port is tried.
                Common.LoggerWrapper.Logger.Instance.Error("Port {0} is being used by other process, trying different port.", e, this.port.ToString());

                try
                {
                    serverUrl = string.Format(this.url, this.port2);
                    this.StartServer(serverUrl);
                }
                catch (SocketException se)
                {
                    // If the second port also fails, the error is only logged and the instance
                    // still exists, so ReportProgress later finds no connections to send to.
                    Common.LoggerWrapper.Logger.Instance.Error("Port {0} is being used by other process. NotificationManager has failed to start.", se, this.port2.ToString());
                }
                catch (Exception ex)
                {
                    Common.LoggerWrapper.Logger.Instance.Error("Exception while trying to start notification server. Notification Manager has failed to start.", ex);
                }
            }
            catch (Exception ex)
            {
                Common.LoggerWrapper.Logger.Instance.Error("Exception while trying to start notification server. Notification Manager has failed to start.", ex);
            }

            // Runs whether or not a server started; Fleck messages raised before this point,
            // including during StartServer, use Fleck's default log action.
            this.ConfigureLogger();
        }

        /// <summary>
        /// Gets a static instance of NotificationManager class.
        /// </summary>
        public static NotificationManager Instance
        {
            get
            {
                // Lazy's default thread-safe mode runs the private constructor once, on the first
                // read, even when callers arrive concurrently.
                return instance.Value;
            }
        }

        /// <summary>
        /// Send notification.
        /// </summary>
        /// <param name="progressReport">Progress report notification object.</param>
        public void ReportProgress(ProgressReportNotification progressReport)
        {
            var serializer = new JavaScriptSerializer();
            // The report is serialized once, and the same JSON string goes to every client.
            var notification = serializer.Serialize(progressReport);

            // Enumerating a ConcurrentDictionary does not throw when OnOpen or OnClose change it
            // concurrently, so a client joining or leaving mid-broadcast may or may not get this
            // message; with no clients nothing is sent.
            foreach (var socket in this.sockets)
            {
                socket.Value.Send(notification);
            }
        }

        /// <summary>
        /// Dispose resources.
        /// </summary>
        public void Dispose()
        {
            foreach (var socket in this.sockets)
            {
                socket.Value.Close();
            }

            this.sockets.Clear();

            // server can be null when construction failed before any WebSocketServer was created.
            if (this.server != null)
            {
                this.server.Dispose();
            }
        }

        /// <summary>
        /// Start notification server.
        /// </summary>
        /// <param name="url">Url used by server to listen.</param>
        private void StartServer(string url)
        {
            this.server = new WebSocketServer(url);
            // Start invokes this callback for each new connection to wire its event handlers.
            this.server.Start(socket =>
            {
                socket.OnOpen = () =>
                {
                    // The connection id string is the key; TryAdd keeps the existing entry if the
                    // same id is added twice.
                    this.sockets.TryAdd(socket.ConnectionInfo.Id.ToString(), socket);
                };

                socket.OnClose = () =>
                {
                    socket.Close();
                    // Removing by the same id key undoes the OnOpen registration, so later
                    // broadcasts skip this client.
                    this.sockets.TryRemove(socket.ConnectionInfo.Id.ToString(), out socket);
                };

                socket.OnError = ex =>
                {
                    Common.LoggerWrapper.Logger.Instance.Error("got socket error", ex);
                    socket.Close();
                    // An error is handled like a close: it is logged, then the connection is
                    // closed and unregistered.
                    this.sockets.TryRemove(socket.ConnectionInfo.Id.ToString(), out socket);
                };

                socket.OnPing = (payload) =>
                {
                    socket.SendPong(payload);
                };
            });
        }

        /// <summary>
        /// Gets url used to start notification manager.
        /// </summary>
        private void InitUrl()
        {
            this.url = string.Empty;
            var currentUrl = string.Empty;
            // Each setting is optional; a missing ApiUrlToUse leaves an empty base, which takes
            // the non-localhost branch below.
            if (System.Configuration.ConfigurationManager.AppSettings.AllKeys.Contains("ApiUrlToUse"))
            {
                currentUrl = System.Configuration.ConfigurationManager.AppSettings["ApiUrlToUse"];
            }

            var wsName = string.Empty;
            if (System.Configuration.ConfigurationManager.AppSettings.AllKeys.Contains("ApiWsName"))
            {
                wsName = System.Configuration.ConfigurationManager.AppSettings["ApiWsName"];
            }

            // Ports default to 6555 and 443 unless the settings override them.
            this.port = 6555;
            if (System.Configuration.ConfigurationManager.AppSettings.AllKeys.Contains("ApiWsPort"))
            {
                this.port = int.Parse(System.Configuration.ConfigurationManager.AppSettings["ApiWsPort"]);
            }

            this.port2 = 443;
            if (System.Configuration.ConfigurationManager.AppSettings.AllKeys.Contains("ApiSecondWsPort"))
            {
                this.port2 = int.Parse(System.Configuration.ConfigurationManager.AppSettings["ApiSecondWsPort"]);
            }

            // A base containing localhost is replaced outright by the loopback address with a {0}
            // port placeholder followed by wsName.
            if (currentUrl.Contains("localhost"))
            {
                this.url = "ws://127.0.0.1:{0}/" + wsName;
            }
            else
            {
                // Every occurrence of http becomes ws, so an https scheme becomes wss. A parsed
                // absolute URI is rebuilt as scheme, host, a :{0} placeholder and path, which
                // drops any port given in the setting.
                string ws = currentUrl.Replace("http", "ws");
                Uri uri;
                if (Uri.TryCreate(ws, UriKind.Absolute, out uri))
                {
                    ws = uri.Scheme + "://" + uri.Host + ":{0}" + uri.AbsolutePath;
                }

                // If the URI did not parse, the replaced text is used as it is, without a port
                // placeholder, and wsName is appended.
                this.url = string.Format("{0}{1}", ws, wsName);
            }
        }

        /// <summary>
        /// Configures logger for logging errors.
        /// </summary>
        private void ConfigureLogger()
        {
            // FleckLog.LogAction is static, so this routing applies to every Fleck server in the
            // process.
            FleckLog.LogAction = (level, message, ex) =>
            {
                switch (level)
                {
                    case LogLevel.Error: Common.LoggerWrapper.Logger.Instance.Error(message, ex); break;
                    case LogLevel.Warn: Common.LoggerWrapper.Logger.Instance.Warn(message, ex); break;
                    // Debug messages are dropped; Info and any other unlisted level go to Info.
                    case LogLevel.Debug: break;
                    default: Common.LoggerWrapper.Logger.Instance.Info(message, ex); break;
                }
            };
        }
    }
}
