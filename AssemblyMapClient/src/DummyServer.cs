using AssemblyMapClient.SvcAssemblyMap;
using Common.LoggerWrapper;
using Common.Shared;
using System;
using System.Configuration;
using System.Linq;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using System.Diagnostics;
using System.Threading;

namespace AssemblyMapClient
{
    /// <summary>
    /// This class starts the dummy server process for you, 
    /// and kills it on dispose. Not thread safe.
    /// </summary>
    public class DummyServer : IDisposable
    {
        private const string AssemblyMapServerFullPathName = "AssemblyMapServerFullPath";
        private const string AssemblyMapStudioDataFolderKeyToUse = "AssemblyMapPathKeyToUse";

        /// <summary>
        /// Used in Take Screenshot UI
        /// </summary>
        public const string DummyServerProcessName = "JobManager.AssemblyMap";

        private const string AssemblyMapArgs = "\"/UsePort:{0}\" \"/SrcMachine:{1}\" \"/AMStudioDataFolderKeyToUse:{2}\" \"/DatabasePath:{3}\"";
        private const uint DefaultPortNumber = 57002;//use default port
        private const string WaitForAssemblyMapInMilisecondsName = "WaitForAssemblyMapInMiliseconds";

        #region Static variables
        private static string assemblyMapExeFullPath;
        private static string assemblyMapPathKeyToUse = "StudioDataFolder";
        #endregion Static variables

        #region Instance Variables

        private System.Diagnostics.Process assemblymapProcess = null;
        private readonly uint portNumber;
        private readonly string printerConnectionUId, databasePath;
        private bool startDummyServer;
        private bool waitForDummyServerExit;

        #endregion Instance variables

        private static readonly object processMutex = new object();

        #region Constructors

        /// <summary>
        /// Builds a DummyServer object, that can call functionalities on a dummy server.
        /// This constructor will try to start a process of the dummy server, and close it when the class is disposed.
        /// </summary>
        /// <param name="printerConnectionUId"> Name of the printer connection to create on the server, 
        /// must not contain char: '/', '\', '"', '\t', '\r', '\n'.</param>
        /// <param name="databasePath"> Current model database path</param>
        public DummyServer(string printerConnectionUId, string databasePath)
            : this(DummyServer.DefaultPortNumber, printerConnectionUId, databasePath)
        {
        }

        /// <summary>
        /// Builds a DummyServer object, that can call functionalities on a dummy server.
        /// Has parameter to specify whether to start a new dummy server, or use an already running one.
        /// </summary>
        /// <param name="portNum">Port number to start the dummy server at.</param>
        /// <param name="printerConnectionUId"> Name of the printer connection to create on the server, 
        /// must not contain char: '/', '\', '"', '\t', '\r', '\n'</param>
        /// <param name="databasePath"> Current model database path</param>
        /// <param name="startServer">Wheter to start a dummy server process or not.</param>
        /// <param name="waitForExit">Wheter to wait for the dummy server process to exit after executing an action.</param>
        /// <param name="showWindow">Wheter to show console window or not.</param>
        public DummyServer(uint portNum, string printerConnectionUId, string databasePath, bool startServer = true,
            bool waitForExit = true, bool showWindow = false)
        {
            this.portNumber = portNum;
            this.printerConnectionUId = printerConnectionUId;
            this.databasePath = databasePath;
            this.startDummyServer = startServer;
            this.waitForDummyServerExit = waitForExit;
            //Start dummy server is necessary
            if (this.startDummyServer)
            {
                if (IsDummyServerUp())
                {
                    Logger.Instance.Error("Port is already busy by another opened dummy server.");
                    throw new BusyPortException();
                }

                lock (processMutex)
                {
                    this.assemblymapProcess = new System.Diagnostics.Process();
                    this.assemblymapProcess.StartInfo.FileName = assemblyMapExeFullPath;
                    this.assemblymapProcess.StartInfo.Arguments = String.Format(AssemblyMapArgs, this.portNumber.ToString(), printerConnectionUId, DummyServer.assemblyMapPathKeyToUse, this.databasePath);
                    this.assemblymapProcess.Start();
                }

                //how long to wait for the server to come up, 100 seconds just in case it's loading old printers
                double serverTimeout = 100000.0;
                if (System.Configuration.ConfigurationManager.AppSettings.AllKeys.Contains(WaitForAssemblyMapInMilisecondsName))
                {
                    double.TryParse(System.Configuration.ConfigurationManager.AppSettings[WaitForAssemblyMapInMilisecondsName], out serverTimeout);
                }

                bool isServerUp = false;
                using (var sw = DummyServer.DisposableStopwatch.StartNew())
                {
                    do
                    {
                        System.Threading.Thread.Sleep(100);
                        isServerUp = IsDummyServerUp();
                    }
                    while (!isServerUp && sw.ElapsedMilliseconds < serverTimeout);
                }

                if (!isServerUp)
                {
                    Logger.Instance.Error("Could not connect to dummy server after process start.");
                    this.Dispose();
                    throw new CommunicationFailedException();
                }
            }
            else if (waitForDummyServerExit)
            {
                int processId;
                if (!IsDummyServerUp(out processId))
                {
                    Logger.Instance.Error("Port is already busy by another opened dummy server.");
                    throw new BusyPortException();
                }

                if (processId == int.MinValue)
                {
                    Logger.Instance.Error("Could not resolve process");
                    throw new ProcessNotFoundException();
                }

                this.assemblymapProcess = Process.GetProcessById(processId);
            }

            if (this.assemblymapProcess != null && !showWindow)
            {
                Win32.ShowWindow(this.assemblymapProcess.MainWindowHandle, Win32.ShowCommand.SW_HIDE);
            }
        }

        static DummyServer()
        {
            assemblyMapExeFullPath = Path.Combine(ConfigurationManager.AppSettings[AssemblyMapServerFullPathName].ResolvePath(), "JobManager.AssemblyMap.exe");

            if (!File.Exists(DummyServer.assemblyMapExeFullPath))
            {
                Logger.Instance.Error("Could not find dummy server EXE file.");
                throw new ProcessFileNotFoundException();
            }
        }

        #endregion Constructors

        internal class PortNullException : Exception
        {
            public PortNullException() { }
        }

        internal class BusyPortException : Exception
        {
            public BusyPortException() { }
        }

        internal class ProcessFileNotFoundException : Exception
        {
            public ProcessFileNotFoundException() { }
        }

        internal class CommunicationFailedException : Exception
        {
            public CommunicationFailedException() { }
        }

        internal class ProcessNotFoundException : Exception
        {
            public ProcessNotFoundException() { }
        }

        #region Public methods for server functionalities
        /// <summary>
        /// Executes an Action on the dummy server that was started on constructor.
        /// The dummy server is closed after disposing the DummyServer object.
        /// </summary>
        /// <param name="actionOnDummyServer">The action to call on the dummy server</param>
        public void ExecuteOnDummyServer(Action<AssemblyMapServiceClient> actionOnDummyServer)
        {
            Logger.Instance.StampStart();
            if (this.waitForDummyServerExit && this.assemblymapProcess == null)
            {
                throw new ArgumentNullException("Dummy server process");
            }

            using (var client = new AssemblyMapServiceClient(this.GetBinding(), this.GetEndpoint()))
            {
                client.Open();
                actionOnDummyServer(client);
            }

            if (this.waitForDummyServerExit)
            {
                this.assemblymapProcess.WaitForExit();
            }
            Logger.Instance.StampEnd();
        }

        #endregion Public methods for server functionalities

        #region Private helper methods
        private EndpointAddress GetEndpoint()
        {
            var endpointString = "net.pipe://localhost/JobManager.AssemblyMapWcf/AssemblyMap";
            return new EndpointAddress(endpointString);
        }

        private NetNamedPipeBinding GetBinding()
        {
            return new NetNamedPipeBinding()
            {
                Name = "AssemblyMap.NamedPipeBinding",
                CloseTimeout = new TimeSpan(0, 5, 0),
                OpenTimeout = new TimeSpan(0, 0, 15),
                ReceiveTimeout = new TimeSpan(0, 15, 0),
                SendTimeout = new TimeSpan(0, 15, 0),
                TransferMode = TransferMode.Buffered,
                HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
                MaxBufferPoolSize = 65536000,
                MaxBufferSize = Int32.MaxValue,
                MaxReceivedMessageSize = 2147483647, // 2.1 GB
                ReaderQuotas = new XmlDictionaryReaderQuotas() { MaxDepth = 32, MaxStringContentLength = 65536000, MaxArrayLength = 65536000, MaxBytesPerRead = 4096, MaxNameTableCharCount = 16384 }
            };
        }

        private bool IsDummyServerUp()
        {
            int processId;
            return this.IsDummyServerUp(out processId);
        }

        private bool IsDummyServerUp(out int processId)
        {
            processId = int.MinValue;
            bool serverReady = false;
            try
            {
                using (AssemblyMapServiceClient client = new AssemblyMapServiceClient(this.GetBinding(), this.GetEndpoint()))
                {
                    client.Open();
                    processId = client.GetProcessId();
                    serverReady = true;
                }
                    
            }
            catch
            {
                serverReady = false;
            }

            return serverReady;
        }

        /// <summary>
        /// Attempts to close the AssemblyMapServer, if it was started
        /// Dispose used or using pattern to ensure it
        /// </summary>
        public void Dispose()
        {
            if (this.assemblymapProcess != null)
            {
                try
                {
                    this.assemblymapProcess.Kill();
                }
                catch { }
                finally
                {
                    this.assemblymapProcess = null;
                }
            }
        }

        private class DisposableStopwatch : Stopwatch, IDisposable
        {
            public static DisposableStopwatch StartNew()
            {
                var stopWatch = new DisposableStopwatch();
                stopWatch.Start();
                return stopWatch;
            }

            public DisposableStopwatch() : base()
            {
                this.Start();
            }

            public void Dispose()
            {
                this.Stop();
            }
        }
        #endregion Private helper methods

        public void SetWaitForDummyServerExit(bool waitforExit)
        {
            this.waitForDummyServerExit = waitforExit;
        }
    }
}
