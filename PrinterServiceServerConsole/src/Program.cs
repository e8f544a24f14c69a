/*
 * Runs the printer service as one main process per user and product identifier; later invocations
 * act as clients that forward their command to it. A named auto-reset event decides the role. The
 * process that creates the event starts the server through ServerRunner and runs a listener
 * thread. That thread waits on the event, reads an eight-byte CommandRecord from a named
 * memory-mapped file and passes it to Commands. A client writes its record into that file and then
 * sets the event. Shutdown is driven by the shared flags _shouldQuit and _inactivityWait, and Main
 * retries once if a client meets a main instance that is exiting.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using Microsoft.Win32;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace PrinterServiceServerConsole
{
    internal class Program
    {
        private static readonly Logger Logger;
        private readonly Commands _commands;
        private readonly bool _dynamic;
        private readonly string _fileIdentifier;
        private readonly bool _firstInstance;
        private readonly SecurityIdentifier _user;
        private EventWaitHandle? _accessHandle;
        /// <summary>
        /// Milliseconds the listener keeps waiting for a new request after the last tag is stopped,
        /// before the process may quit.
        /// </summary>
        private const int INACTIVITY_TIMEOUT = 6000;
        private const int RETRY_TIMEOUT = 2000;
        private const string CI_ENVIRONMENT_FLAG = "IS_TEAMCITY";

        private volatile bool _inactivityWait;
        private ServerRunner? _runner;
        private volatile bool _shouldQuit;
        private volatile bool _stopped;
        private Thread? _thread;
        private const string DEFAULT_PRODUCT_IDENTIFIER = "69394616-6B31-4A21-864B-5C53BCBA2F9A";

        /// <summary>
        /// The culture is set before the logger exists, so a failure is kept and logged only once
        /// Logger has been assigned.
        /// </summary>
        static Program()
        {
            Exception caught = null;
            try
            {
                var culture = CultureInfo.InvariantCulture;
                CultureInfo.DefaultThreadCurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = culture;
            }
            catch (Exception e)
            {
                caught = e;
            }
            Logger = LogManager.GetCurrentClassLogger();

            if (caught != null)
            {
                Logger.Error(caught, "Failed to setup invariant culture");
            }
        }

        public Program(CommandRecord parameters, bool dynamic) : this(GetProductIdentifier(), parameters, dynamic)
        {
        }

        /// <summary>
        /// Appending the user name makes the event and file names per user. The event starts
        /// unsignalled, and the createdNew result alone selects server or client mode in Run.
        /// </summary>
        public Program(string uniqueName, CommandRecord parameters, bool dynamic)
        {
            this._dynamic = dynamic;
            var uname = uniqueName + "_" + Environment.UserName;

#pragma warning disable CA1416 // Validate platform compatibility
            this._user = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
#pragma warning restore CA1416 // Validate platform compatibility

            this._fileIdentifier = uname + "_file";
            var eventName = uname + "_accessEvent";
            this._accessHandle = new EventWaitHandle(false, EventResetMode.AutoReset, eventName, out this._firstInstance);
            this._commands = new Commands(parameters, this._firstInstance);
        }

        private static string GetProductIdentifier()
        {
            return ConfigurationManager.AppSettings["ProductIdentifier"] ?? DEFAULT_PRODUCT_IDENTIFIER;
        }

        /// <summary>
        /// Grants the given identity, here the built-in Users group, read, write and execute on the
        /// shared file so other processes can open it.
        /// </summary>
        private static MemoryMappedFileSecurity CreateMappedFileSecurity(
#pragma warning disable CA1416 // Validate platform compatibility
            IdentityReference identifier)
#pragma warning restore CA1416 // Validate platform compatibility
        {
#pragma warning disable CA1416 // Validate platform compatibility
            var mappedFileSecurity = new MemoryMappedFileSecurity();
#pragma warning restore CA1416 // Validate platform compatibility
#pragma warning disable CA1416 // Validate platform compatibility
            mappedFileSecurity.SetAccessRule(new System.Security.AccessControl.AccessRule<MemoryMappedFileRights>(identifier, MemoryMappedFileRights.ReadWriteExecute, System.Security.AccessControl.AccessControlType.Allow));
#pragma warning restore CA1416 // Validate platform compatibility

            return mappedFileSecurity;
        }

        /// <summary>
        /// The order is: request an immediate quit with no grace period, close the access event,
        /// then stop the server.
        /// </summary>
        private void SystemEvents_SessionEndingChanging(object sender, SessionEndingEventArgs e)
        {
            // Cleanup on exit of session
            this.Quit(false);
            this.Cleanup();
            this.Stop();
        }

        /// <summary>
        /// Reached both from Run after the listener ends and from the session-ending handler. Under
        /// the lock the second caller finds _runner null and returns.
        /// </summary>
        void Stop()
        {
            try
            {
                lock (this)
                {
                    if (this._runner == null)
                    {
                        return;
                    }

                    this._runner.Stop();
                    this._runner = null;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error trying to stop server.");
            }
        }

        void Quit(bool inactivityWait)
        {
            this._shouldQuit = true;
            this._inactivityWait = inactivityWait;
        }

        /// <summary>
        /// The first term reduces to quitCommand &amp;&amp; !_shouldQuit, so the grace period
        /// starts only on the change from not quitting to quitting. Example: the last STOP returns
        /// true while _shouldQuit is false, so the wait starts and the listener times out after
        /// 6000 ms unless a START resets both flags. A further true result during the wait clears
        /// it and quits at once.
        /// </summary>
        void UpdateQuit(bool quitCommand)
        {
            this._inactivityWait = (!this._shouldQuit || !quitCommand) && quitCommand;
            this._shouldQuit = quitCommand;
        }

        bool ShouldQuit()
        {
            return this._shouldQuit && !this._inactivityWait;
        }

        public bool Run()
        {
            if (this._firstInstance)
            {
                try
                {
                    Logger.Info("server-mode: Starting main instance:" + this._commands.InitialParameters);
                    // A true result here, such as a STOP as the first command with nothing
                    // counted, returns without starting the server.
                    if (this._commands.Process(this._commands.InitialParameters))
                    {
                        Logger.Info("Server is stopped before start.");

                        return true;
                    }

                    SystemEvents.SessionEnding += this.SystemEvents_SessionEndingChanging;

                    // Signalled by the listener thread when it leaves its loop for any reason;
                    // that ends the main thread's wait below.
                    var waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
#pragma warning disable CA1416 // Validate platform compatibility
                    // The mapping holds exactly one record and lives for the whole server run.
                    // After this using block ends, a client's OpenExisting fails with
                    // FileNotFoundException.
                    using (var file = MemoryMappedFile.CreateNew(this._fileIdentifier, CommandRecord.RECORD_SIZE, MemoryMappedFileAccess.ReadWrite, MemoryMappedFileOptions.DelayAllocatePages, CreateMappedFileSecurity(this._user), HandleInheritability.Inheritable))
                    {
                        this._thread = new Thread(() =>
                        {
                            try
                            {
                                while (!this._stopped && !this.ShouldQuit())
                                {
                                    // The wait has no limit normally, and lasts only
                                    // INACTIVITY_TIMEOUT during the grace period. Auto-reset means
                                    // each Set by a client releases one wait.
                                    if (this._accessHandle.WaitOne(this._inactivityWait ? INACTIVITY_TIMEOUT : -1))
                                    {
                                        Logger.Info("Main instance servicing request from another instance...");
                                        // A new view for each request, so reading always starts at
                                        // offset 0, where the client wrote.
                                        using (var viewStream = file.CreateViewStream())
                                        {
                                            var reader = new BinaryReader(viewStream);
                                            CommandRecord prms;

                                            try
                                            {
                                                prms = CommandRecord.FromBytes(reader.ReadBytes(CommandRecord.RECORD_SIZE));
                                            }
                                            catch (Exception e)
                                            {
                                                Logger.Error(e, "Unable to read parameters");
                                                continue;
                                            }

                                            this.UpdateQuit(this._commands.Process(prms));
                                        }
                                    }
                                    else
                                    {
                                        Logger.Info("Finished waiting for activity.");
                                        // Ending the grace period makes ShouldQuit true if the
                                        // quit request still stands, so the loop exits.
                                        this._inactivityWait = false;
                                    }
                                }

                            }
                            catch (IOException e)
                            {
                                Logger.Error(e, "Unable to get access to shared commands");
                                // Ends the loop with no grace period; the finally still wakes the
                                // main thread.
                                this.Quit(false);
                            }
                            finally
                            {
                                waitHandle.Set();
                            }
                        });
                        this._thread.Priority = ThreadPriority.BelowNormal;
                        this._thread.Start();

                        Logger.Info("Starting main instance / server...");
                        // The server starts only after the listener is running; the main thread
                        // then blocks until the listener finishes.
                        this._runner = new ServerRunner(this._dynamic);
                        waitHandle.WaitOne();
                        this._stopped = true;
                        this.Stop();
                    }
                }
                finally
                {
                    this.Cleanup();
                }

                return true;
            }

            try
            {
                Logger.Info("client-mode: Communicating with existing instance...");
                try
                {
                    // If the main instance has already disposed its mapping, this throws
                    // FileNotFoundException, which is handled below as a reason to retry.
                    using (var file = MemoryMappedFile.OpenExisting(this._fileIdentifier))
                    {
                        using (var viewStream = file.CreateViewStream())
                        {
                            var writer = new BinaryWriter(viewStream);
                            writer.Write(this._commands.InitialParameters.ToBytes());
                        }
                    }
#pragma warning restore CA1416 // Validate platform compatibility

                    // Set after written so that the data is ready when read.
                    this._accessHandle.Set();

                    // Only logs whether the transport config file exists; its absence does not
                    // change the result.
                    var transportConfigPath = ConfiguredServer.TransportConfigFileLocation();

                    if (!File.Exists(transportConfigPath))
                    {
                        Logger.Error("transport Config should exist at: {0} if all component installed/configured correctly. This may indicate a problem with installation.", transportConfigPath);
                    }
                    else
                    {
                        Logger.Info("transport config file is: {0}", transportConfigPath);
                    }

                    return true;
                }
                catch (FileNotFoundException)
                {
                    Logger.Warn("Backing off due to main instance currently exitting");
                    // False makes Main wait RETRY_TIMEOUT and try again with a new Program, which
                    // may then become the main instance itself.
                    return false;
                }
            }
            finally
            {
                this.Cleanup();
            }
        }

        /// <summary>
        /// Closes the named event and clears the field, so repeated calls do nothing. Once no
        /// process holds the event, a later process creates it afresh and becomes the main
        /// instance.
        /// </summary>
        public void Cleanup()
        {
            try
            {
                if (this._accessHandle == null)
                {
                    return;
                }
                this._accessHandle.Close();
                this._accessHandle = null;
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error trying to cleanup.");
            }
        }

        /// <summary>
        /// Any exception while constructing or running ends the process with exit code -1.
        /// Otherwise it returns Run's result, where false means the main instance was exiting.
        /// </summary>
        private static bool RunProgram(CommandRecord cmd, bool dynamic)
        {
            try
            {
                var p = new Program(cmd, dynamic);
                return p.Run();
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error running printer service:" + cmd + " dynamic:" + dynamic + ".");

                Environment.Exit(-1);
            }

            return true;
        }

        private static void Main(string[] args)
        {
            try
            {
                Logger.Info("Process started: " + string.Join(" ", args));

                // An unknown first argument throws here, outside RunProgram's handler.
                CommandRecord cmd = Commands.FromArguments(args, out var dynamic, out var disableErrorTracker);

                // The error tracker is also disabled when the CI environment variable equals
                // exactly "true", compared case-sensitively.
                var ci = String.Equals("true", Environment.GetEnvironmentVariable(CI_ENVIRONMENT_FLAG), StringComparison.InvariantCulture);
                if (disableErrorTracker || ci)
                {
                    DisableErrorTracker();
                }
                Logger.Info("Error tracking is " + (IsErrorTrackerEnabled() ? "enabled" : "disabled"));

                // Only one retry: a second false result exits with -1.
                if (!RunProgram(cmd, dynamic))
                {
                    Logger.Info("Retrying:" + cmd + " dynamic:" + dynamic);
                    Thread.Sleep(RETRY_TIMEOUT);

                    if (!RunProgram(cmd, dynamic))
                    {
                        Logger.Error("Failed to retry: " + cmd + " dynamic:" + dynamic);

                        Environment.Exit(-1);
                    }
                }

                Logger.Info("Exiting." + cmd + " dynamic:" + dynamic);
            }
            finally
            {
                Logger.Info("Process ended: " + string.Join(" ", args));
            }
        }

        /// <summary>
        /// Tracking counts as enabled while the NLog configuration still contains the error-tracker
        /// target looked up by name.
        /// </summary>
        private static bool IsErrorTrackerEnabled()
        {
            return LogManager.Configuration.FindTargetByName("sentry") != null;
        }

        private static void DisableErrorTracker()
        {
            try
            {
                LoggingConfiguration? config = LogManager.Configuration;
                Target? errorTrackerTarget = config.FindTargetByName("sentry");

                if (errorTrackerTarget == null)
                {
                    return;
                }

                // Remove returns true only for rules that held the target, so the first Where both
                // detaches the target and keeps those rules. Of those, rules left with no targets
                // are dropped. ToList runs the query fully before LoggingRules is modified.
                config.LoggingRules
                      .Where(rule => rule.Targets.Remove(errorTrackerTarget)).Where(rule => rule.Targets.Count == 0)
                      .ToList().ForEach(rule => config.LoggingRules.Remove(rule));

                LogManager.Configuration.RemoveTarget(errorTrackerTarget.Name);
                // Reapplies the changed rules to loggers already created, such as the static
                // Logger fields.
                LogManager.ReconfigExistingLoggers();
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to remove errir tracker target.");
            }
        }
    }
}
