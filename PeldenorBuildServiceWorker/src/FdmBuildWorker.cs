/*
 * Runs one build worker: a build manager served to remote callers through a ZeroMQ worker
 * transport. The constructor registers process-wide exception logging, logs component versions,
 * prepares the release directory structure, then creates the manager and a transport bound to it.
 * Start initializes protobuf serialization and starts the manager before the transport. Stop shuts
 * them down in the reverse order.
 */
namespace PeldenorBuildServiceWorker
{
    using System;
    using System.Threading.Tasks;

    using AlveRia.Config;
    using AlveRia.Transports;
    using NLog;
    using PeldenorBuildService;
    using PeldenorBuildService.Protobuf;
    using Peldenor.Types.Protobuf;
    using Peldenor.Types.Serializers;
    using Peldenor.Types.Transports;
    using Peldenor.Types.Config;
    using Telnedex.DirectoryStructure;
    using Telnedex.Model;

    public class FdmBuildWorker
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly FdmBuildManager _fdmBuildManager;
        private readonly ITransport _transport;
        private readonly Guid _identity;

        public FdmBuildWorker(bool perUser, string insightDir, string identity, bool outputDebug)
        {
            // These static handlers attach to process-wide events, so every constructed worker
            // adds one more subscription.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            Logger.Warn("Creating Peldenor FDM Build Service (Worker)");
            Logger.Warn("  FdmBuildManager: " + VersionOf(typeof(FdmBuildManager)));
            Logger.Warn("  ZMQ Transport:   " + VersionOf(typeof(ZeromqTransport<MessageType, EventType, FdmBuildManager>)));
            Logger.Warn("  Insight dir:   " + insightDir);
            Logger.Warn("  Identity:   " + identity);

            var config = FdmBuildServiceConfig.Instance.Config;

            try
            {
                // A failure here is logged and rethrown, so no worker object is produced.
                ProductDirectory.SetupReleaseDirectoryStructure(true);
            }
            catch (Exception ex)
            {
                Logger.Error(() => ex.ToString());
                throw;
            }

            // Guid.Parse throws on a malformed identity string, before the manager or transport is
            // created.
            this._identity = Guid.Parse(identity);
            this._fdmBuildManager = new FdmBuildManager(perUser, insightDir, false);
            Logger.Warn("  Insight: " + this._fdmBuildManager.GetInsightVersion());
            Logger.Warn("  Parameters: " + this._fdmBuildManager.GetParametersVersion());
            // The API and event bindings wrap the same manager instance, so incoming requests and
            // events both reach it.
            this._transport = new ZeromqWorkerTransport<MessageType, EventType, FdmBuildManager>(this._identity, config.ZmqTransport, new FdmBuildServiceApiBinding(this._fdmBuildManager), new FdmBuildServiceEventBinding(this._fdmBuildManager), FdmBuildServiceMessageValidator.Instance, FdmBuildServiceTransportErrorBuilder.Instance);
        }

        public void Start()
        {
            Logger.Info("Starting FDM Build Service (Worker)");
            FdmBuildServiceProtobufSerializer.Initialize();
            this._fdmBuildManager.Start();
            // PrinterApi is read only after the manager has started, and throwing here ends Start
            // before the transport begins taking messages.
            if (this._fdmBuildManager.PrinterApi.SideBySideMode == true)
            {
                throw new ArgumentException("SideBySideMode could only be used in tests!");
            }
            Logger.Warn($"Core Version:{this._fdmBuildManager.GetInsightVersion()}");
            this._transport.Start();
        }

        public void Stop()
        {
            Logger.Info("Stopping FDM Build Service (Worker)");
            // The transport stops first, so no new requests reach the manager while it shuts down.
            this._transport.Stop();
            this._fdmBuildManager.Stop();
        }

        /// <summary>
        /// Any failure while reading the assembly version leaves the result as "Unknown", so
        /// version logging cannot break construction.
        /// </summary>
        private static string VersionOf(Type type)
        {
            var version = "Unknown";
            try
            {
                version = type.Assembly.GetName().Version.ToString();
            }
            catch
            { }

            return version;
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Logs only; this event cannot stop the runtime from terminating the process.
            var exception = (Exception) e.ExceptionObject;
            Logger.Error(exception, "*** CurrentDomain.UnhandledException in FDMBuildService Worker");
        }

        private static void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Flatten lifts nested AggregateException inner exceptions to one level for logging;
            // the exception is not marked observed.
            var exception = e.Exception.Flatten();
            Logger.Error(exception, "*** TaskScheduler.UnobservedTaskException in FDMBuildService Worker");
        }
    }
}
