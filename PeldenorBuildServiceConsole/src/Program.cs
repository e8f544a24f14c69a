/*
 * Runs a build broker together with a pool of worker child processes and keeps that pool alive
 * until shutdown. Startup parses the options, prepares the program-data directories and kills
 * other processes with this executable's name. It then picks the worker count, creates a uniquely
 * named event, starts the broker, and creates and launches the workers. onWorkerExit restarts a
 * worker that exits after its first five seconds while _allowRespawn is set. The main thread
 * blocks until ESC, Ctrl+C or session end, then StopService or the session-ending handler stops
 * the broker and releases the workers; _hasExited makes sure only one of them runs.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using CommandLine;
using AlveRia.Transports;
using Microsoft.Win32;
using NLog;
using NLog.Targets;
using PeldenorBuildServiceBroker;
using PeldenorBuildServiceConsole.Properties;
using Peldenor.Types.Config;
using Telnedex.DirectoryStructure;

namespace PeldenorBuildServiceConsole
{
    class Program
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Stopped by StopService, by the session-ending handler, or by onWorkerExit once no worker
        /// is left running after a failed start.
        /// </summary>
        private static FdmBuildServer _broker;

        /// <summary>
        /// Its name reaches every worker through --signalHandle. StopService sets it before closing
        /// it, while the session-ending handler only closes it.
        /// </summary>
        private static EventWaitHandle _signalHandle = null;

        // workers will be respawned when exited unless this flag is set to false
        private static Boolean _allowRespawn = true;

        /// <summary>
        /// Shared by onWorkerExit and CloseWorkers so that a restart cannot interleave with
        /// clearing _allowRespawn and releasing the workers.
        /// </summary>
        private static readonly Object RespawnLock = new Object();

        /// <summary>
        /// Resolved against the application base directory in CreateWorker, not against the working
        /// directory.
        /// </summary>
        private const string WorkerExecutablePath = "SolleNorWorker.exe";

        /// <summary>
        /// A restarted worker reuses its Process object, so the set keeps one entry per worker
        /// created while the process ids inside change.
        /// </summary>
        private static HashSet<Process> _availableWorkers;

        /// <summary>
        /// Set by whichever of StopService or the session-ending handler runs first; the other then
        /// returns without doing anything.
        /// </summary>
        private static Boolean _hasExited = false;

        private static int _numWorkers; //Set by options

        /// <summary>
        /// Filled by the CommandLine parser. InsightDirectory and NoRaygun are also forwarded to
        /// every worker, and a NumWorkers of 0 or less falls back to the settings.
        /// </summary>
        private class Options
        {
            [Option('n', "numWorkers", Required = false, Default = 0,
                HelpText = "Broker argument for the number of Workers to auto-spawn")]
            public int NumWorkers { get; set; }

            [Option('i', "initOnly", Required = false, Default = false,
                HelpText = "Run Init only")]
            public Boolean InitOnly { get; set; }

            [Option('c', "console", Required = false, Default = false,
                HelpText = "attach concole")]
            public Boolean Console { get; set; }

            [Option('t', "insight", Required = false, HelpText = "Target insight directory.")]
            public string InsightDirectory { get; set; }

            [Option('r', "noRaygun", Required = false, Default = false,
                HelpText = "No raygun")]
            public bool NoRaygun { get; set; }
        }


        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool AllocConsole();

        /// <summary>
        /// Passing -1 attaches to the parent process's console, which is the Win32
        /// ATTACH_PARENT_PROCESS value.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        static extern bool AttachConsole(int dwProcessId);


        /// <summary>
        /// Keyed by worker process id and started in StartWorker; onWorkerExit removes the entry,
        /// and an empty map there means no worker is being tracked.
        /// </summary>
        private static readonly Dictionary<int, Stopwatch> StartTimes = new Dictionary<int, Stopwatch>();
        /// <summary>
        /// Holds each worker's stderr lines written within TimeEnoughToStartWorker of its start, so
        /// they can be reported if that worker dies.
        /// </summary>
        private static readonly Dictionary<int, string> ErrorsAfterWorkerStart = new Dictionary<int, string>();
        /// <summary>
        /// Used only to choose between an error log and a debug log after startup; startup goes on
        /// either way.
        /// </summary>
        const int MaxSecondsToStartBroker = 20;
        /// <summary>
        /// A worker that exits sooner than this after starting is treated as failing to start and
        /// is not restarted.
        /// </summary>
        const int TimeEnoughToStartWorker = 5000; // millis

        private static void EnableConsoleMode()
        {
            try
            {

                // Reuses the parent console when there is one, otherwise opens a new console; any
                // failure is only logged.
                if(!AttachConsole(-1))
                {
                    AllocConsole();
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error trying to attach concole");
            }
        }

        [STAThread]
        static int Main(string[] args)
        {
            Logger.Info("Commandline arguments:" + string.Join(" ", args));

            // MapResult calls RunOptionsAndReturnExitCode on a successful parse and
            // HandleParseError otherwise; the int it returns becomes the process exit code.
            var exitCode = Parser.Default.ParseArguments<Options>(args).MapResult(
                RunOptionsAndReturnExitCode,
                HandleParseError);

            Console.WriteLine("Return code= {0}", exitCode);
            return exitCode;
        }

        /// <summary>
        /// Returns -1 when help or version was requested and -2 for any other parse error.
        /// </summary>
        private static int HandleParseError(IEnumerable<Error> errs)
        {
            var exitCode = -2;
            EnableConsoleMode();

            // Materialises the errors once so that Count and Any do not enumerate the sequence
            // twice.
            var errors = errs as Error[] ?? errs.ToArray();
            Console.WriteLine("errors {0}", errors.Count());

            if (errors.Any(x => x is HelpRequestedError || x is VersionRequestedError))
                exitCode = -1;
           
            Console.WriteLine("Exit code {0}", exitCode);
            return exitCode;
        }

        private static int RunOptionsAndReturnExitCode(Options options)
        {
            // Measures startup time from here to the slow-start check and the sleep log.
            var timingSW = Stopwatch.StartNew();
            FdmBuildServiceConfig.Instance.Config = new FdmBuildServiceUserConfig(); 
            int ret = 0;

            if (options.Console)
            {
                EnableConsoleMode(); 
            }

            if (options.NoRaygun)
            {
                DisableRaygun();
            }

            // Init ProgramData structure
            try
            {
                ProductDirectory.EnsureProgramDataStructure(true);
                if (options.InitOnly)
                {
                    // In init-only mode the process exits with code 0 right after the directories
                    // are set up, so the following return is never reached.
                    Environment.Exit(0);
                    return 0;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "Unable to create directory structure for FDM Build");
                
                // In init-only mode a failure terminates this process immediately, so the return
                // below is not reached. Otherwise the failure is only logged and startup
                // continues.
                if (options.InitOnly)
                {
                    Process.GetCurrentProcess().Kill();
                    return -1;

                }
            }

            // Used only in console and log messages.
            var serviceName = "Broker";

            // kill all brokers that have the same name but are not this process, before starting broker
            try
            {
                // get all procecess from broker or worker
                var proccesesWithTheSameName = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
                // The current process matches its own name, so this branch only logs; the loops
                // below skip it by id.
                if (proccesesWithTheSameName == null || proccesesWithTheSameName.Length == 0)
                {
                    Logger.Debug("No process with the same name found on broker startup");
                }

                var thisProcessId = Process.GetCurrentProcess().Id;

                // kill brokers or workers with the same name that are not this process
                foreach (var proc in proccesesWithTheSameName)
                {
                    // try killing all that are not this, worst case scenario we get exception, which is okay since we want them to not exist anyway
                    try
                    {
                        // All kills are issued first and the waits follow, so the other processes
                        // terminate concurrently instead of one after another.
                        if (proc.Id != thisProcessId)
                        {
                            proc.Kill();
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e, "On broker startup, exception while trying to kill broker or worker that does not belong to this broker");
                    }
                }

                // then wait for all to exit
                foreach (var proc in proccesesWithTheSameName)
                {
                    try
                    {
                        // only wait for exit for non-this broker instances
                        if (proc.Id != thisProcessId && !proc.HasExited)
                        {
                            // WaitForExit has no timeout here, so startup blocks until every
                            // killed process has ended.
                            proc.WaitForExit();
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e, "On broker startup, exception while waiting for exit of broker or worker that does not belong to this broker");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Exception on broker startup while killing proceses with identical name");
                
            }

            // Example: -n 4 gives 4 workers. -n 0 with setting 3 gives 3, and with setting 0 gives
            // 1.
            _numWorkers = options.NumWorkers;
            if (options.NumWorkers <= 0)
            {
                _numWorkers = Settings.Default.workers;
                if (_numWorkers < 1)
                {
                    _numWorkers = 1; // do something sane in case of invalid config values
                }
            }

            // Negative settings are clamped to 0. The setting defaults are 12000 and 3000.
            var requestTimeout = Math.Max(0, Settings.Default.requestTimeout);
            var heartbeatTimeout = Math.Max(0, Settings.Default.heartbeatTimeout);
            var created = false;

            string eventName = null;

            // create unique global EventHandle
            do
            {
                eventName = GenerateWaitEventHandleName();
                // created is false when an event with that name already exists, so the loop keeps
                // generating names until this process owns a fresh event.
                _signalHandle = new EventWaitHandle(false, EventResetMode.ManualReset, eventName, out created);
            } while (!created);

            // The broker is started before any worker process is launched.
            _broker = new FdmBuildServer(requestTimeout, heartbeatTimeout);

            _broker.Start();

            _broker.UnresponsiveWorker += onWorkerUnresponsive;

            // warn if broker took too long to startup
            var elapsed = timingSW.Elapsed;
            // A slow start is only logged as an error; the workers are still launched.
            if (elapsed.TotalSeconds > MaxSecondsToStartBroker)
            {
                Logger.Error("Broker has started very slow, starting " + _numWorkers +
                             " workers automatically. elapsed ms:" + elapsed.TotalMilliseconds);
            }
            else
            {
                Logger.Debug("Broker has started, starting " + _numWorkers + " workers automatically");
            }


            _availableWorkers = new HashSet<Process>();

            var currentProcessId = Process.GetCurrentProcess().Id;
            // Start workers automatically
            var brokerProcId = currentProcessId.ToString();
            // Each worker gets its own GUID identity plus the broker's process id and event name.
            for (var i = 0; i < _numWorkers; i++)
            {
                var identity = Guid.NewGuid();
                var process = CreateWorker(eventName, brokerProcId, identity, options);
                _availableWorkers.Add(process);
            }

            // start all workers after they are all mapped
            foreach (var proc in _availableWorkers)
            {
                // The pid can only be logged after Start, and StartWorker records the start time
                // under that pid.
                StartWorker(proc);
                Logger.Debug("Started worker with pid = " + proc.Id);
                Logger.Debug(proc.StartInfo.Arguments);

            }

            Logger.Debug("Broker has started auto workers");

            Logger.Debug("Broker attaching to SessionEnding event");
            // The session-ending event drives the same shutdown as StopService.
            SystemEvents.SessionEnding += SystemEvents_SessionEndingChanging;

            // blocking wait for exit
            CancellationTokenSource blockUntilExit = null;
            try
            {
                // With redirected input ReadKey cannot be used, so the thread sleeps and shutdown
                // then comes only through the session-ending handler or process termination.
                if (Console.IsInputRedirected) //indicating graceful shutdown
                {
                    elapsed = timingSW.Elapsed;
                    Logger.Debug("Broker sleeping indefinitely. elapsed:" + elapsed.TotalMilliseconds);
                    Thread.Sleep(Timeout.InfiniteTimeSpan);
                }
                else
                {
                    Console.WriteLine("Press ESC to terminate the Peldenor Build Service " + serviceName);
                    blockUntilExit = new CancellationTokenSource();
                    // Cancelling the event keeps Ctrl+C from ending the process, so StopService
                    // still runs.
                    Console.CancelKeyPress += (sender, e) =>
                    {
                        e.Cancel = true;
                        blockUntilExit.Cancel();
                    };
                    // ReadKey blocks, so after Ctrl+C this loop may still be waiting on a key; the
                    // wait below does not depend on it ending.
                    var exitMonitor = (Action) (() =>
                    {
                        while (!blockUntilExit.IsCancellationRequested)
                        {
                            var currentKey = Console.ReadKey();
                            if (currentKey.Key == ConsoleKey.Escape)
                                blockUntilExit.Cancel();
                        }
                    }
                    );
                    Task exitTask = Task.Factory.StartNew(exitMonitor, blockUntilExit.Token);
                    try
                    {
                        // Waiting with the token makes cancellation from ESC or Ctrl+C end the
                        // wait at once, via OperationCanceledException.
                        exitTask.Wait(blockUntilExit.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        // We're exiting anyway. No need to do anything if the task is canceled.
                    }
                }
            }
            catch (Exception e)
            {
                // A failure in the wait loop still falls through to StopService but makes the exit
                // code -1.
                Logger.Error(e, $"Error in event loop, printed below. Error message: {e.Message}");
                ret = -1;
            }

            try
            {
                Logger.Debug(serviceName + " ran to completion and is shutting down gracefully");
                StopService();
            }
            catch (Exception e)
            {
                Logger.Error(e,
                    string.Format(CultureInfo.InvariantCulture, "Error while stopping FDM Build {0}, printed below. Error message: {1}",
                        serviceName, e.Message));

            }
            return ret;
        }

        /// <summary>
        /// Removes the "raygun" target from every logging rule, deletes rules left with no targets,
        /// removes the target itself and reloads the configuration. Workers get --r for the same
        /// effect.
        /// </summary>
        private static void DisableRaygun()
        {
            var config = LogManager.Configuration;
            var raygun = config.FindTargetByName("raygun");
            Logger.Info($"Raygun target is {(raygun != null?"confugured":"not defined")}");
            try
            {
                if (raygun != null)
                {
                    var rules = new List<NLog.Config.LoggingRule>();
                    foreach (var rule in config.LoggingRules)
                    {
                        if (rule.Targets.Remove(raygun))
                        {
                            if (rule.Targets.Count == 0)
                            {
                                rules.Add(rule);
                            }
                        }
                    }

                    // Rules are deleted after the loop because changing LoggingRules while
                    // enumerating it would throw.
                    rules.ForEach(rule => config.LoggingRules.Remove(rule));
                    LogManager.Configuration.RemoveTarget(raygun.Name);
                    LogManager.Configuration.Reload();
                    Logger.Info("Raygun is disabled");
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to remove raygun target.");
            }
        }

        /// <summary>
        /// Shares the _hasExited guard with StopService, but only closes the signal event without
        /// setting it.
        /// </summary>
        private static void SystemEvents_SessionEndingChanging(object sender, SessionEndingEventArgs e)
        {
            if (_hasExited)
            {
                return;
            }

            _hasExited = true;
            if (_signalHandle != null)
            {
                _signalHandle.Close();
            }

            _broker.Stop();
            CloseWorkers();
        }

        /// <summary>
        /// Clears _allowRespawn under the lock, then detaches the handlers of each worker still
        /// running and disables its events so a later exit does not reach onWorkerExit. Close
        /// releases the Process object. Errors for single workers are swallowed so the loop reaches
        /// the rest.
        /// </summary>
        private static void CloseWorkers()
        {
            // prevent resume between check and kill
            lock (RespawnLock)
            {
                _allowRespawn = false;
                foreach (var proc in _availableWorkers)
                {
                    try
                    {
                        // Refresh discards cached process information so HasExited reflects the
                        // current state.
                        proc.Refresh();
                        if (proc.HasExited == false)
                        {
                            proc.Exited -= onWorkerExit;
                            proc.ErrorDataReceived -= WorkerProcessOnErrorDataReceived;
                            proc.EnableRaisingEvents = false;
                            proc.Close();
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
        }

        /// <summary>
        /// Order matters here: the broker stops first, then the workers are released with respawn
        /// disabled, and only then is the shared event set and closed.
        /// </summary>
        private static void StopService()
        {
            if (_hasExited)
            {
                return;
            }

            _hasExited = true;

            _broker.Stop();
            CloseWorkers();

            if (_signalHandle != null)
            {
                _signalHandle.Set();
                _signalHandle.Close();
            }
        }

        /// <summary>
        /// Builds an unstarted worker with stderr redirected and stdout left alone. Example
        /// arguments: " --signalHandle FDMBuildSignal_&lt;guid&gt; --brokerId 1234 --identity
        /// &lt;guid&gt; --r --t \"&lt;dir&gt;\"", with the last two present only when their options
        /// are set.
        /// </summary>
        private static Process CreateWorker( string signalHandleName, string currentProcessId, Guid identity, Options options)
        {
            Process process = new Process();
            var startInfo = process.StartInfo;
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = false;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.RedirectStandardError = true;
            startInfo.RedirectStandardOutput = false;
            startInfo.WorkingDirectory = Directory.GetCurrentDirectory();
            startInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, WorkerExecutablePath);

            var ntOption = NtOption(options.InsightDirectory);
            var raygunOption = RaygunOption(options.NoRaygun);
            startInfo.Arguments = $" --signalHandle {signalHandleName} --brokerId {currentProcessId} --identity {identity}" + raygunOption + ntOption ;

            // Without EnableRaisingEvents the Exited event would not fire and onWorkerExit would
            // never restart the worker.
            process.EnableRaisingEvents = true;
            process.Exited += onWorkerExit;
            process.ErrorDataReceived += WorkerProcessOnErrorDataReceived;
            return process;
        }

        /// <summary>
        /// Returns an empty string for a null or empty directory, otherwise a leading-space option
        /// with the path quoted.
        /// </summary>
        private static string  NtOption(string optionsNtDir)
        {
            if (string.IsNullOrEmpty(optionsNtDir))
                return string.Empty;
            return $" --t \"{optionsNtDir}\"";
        }

        private static string RaygunOption(bool noRaygun)
        {
            if (noRaygun)
                return " --r";
            return string.Empty;
        }

        /// <summary>
        /// Runs for each stderr line. Null or empty lines, including the end-of-stream call, are
        /// skipped. Each line is logged as a warning, and lines within the first 5000 ms are also
        /// buffered per pid. Example: lines "a" then "b" give NewLine+"a"+NewLine+"b", since the
        /// missing value starts as null.
        /// </summary>
        private static void WorkerProcessOnErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            var line = e.Data;
            var worker = sender as Process;
            if (!string.IsNullOrEmpty(line))
            {
                Stopwatch sw = null;
                if (StartTimes.TryGetValue(worker.Id, out sw))
                {
                    if (sw.ElapsedMilliseconds < TimeEnoughToStartWorker)
                    {
                        var prevData = "";
                        ErrorsAfterWorkerStart.TryGetValue(worker.Id, out prevData);
                        ErrorsAfterWorkerStart[worker.Id] = prevData + System.Environment.NewLine + line;
                    }
                }

                Logger.Warn($"Stderr from worker{worker.Id}: {line}");
            }

        }

        /// <summary>
        /// Example: a worker exiting after 8000 ms is restarted under a new identity. One exiting
        /// after 1200 ms is dropped, and if no other worker is tracked the broker stops and an
        /// exception is thrown.
        /// </summary>
        private static void onWorkerExit(Object sender, EventArgs e)
        {
            // prevent receiving another worker.Close() since we might be inside that method call
            lock (RespawnLock)
            {
                var workerProcess = sender as Process;
                if (workerProcess != null && _allowRespawn)
                {
                    if (StartTimes.ContainsKey(workerProcess.Id))
                    {
                        // Give a grace time to workers that  die inside constructor (GdiPlus is failing to initialize for example). 
                        var elapsedMs = StartTimes[workerProcess.Id].ElapsedMilliseconds;
                        Logger.Debug("Elapsed " + elapsedMs + " ms since last start attempt.");
                        StartTimes.Remove(workerProcess.Id);
                        if (elapsedMs < TimeEnoughToStartWorker )
                        {
                            // The entry was already removed above, so an empty map means no worker
                            // is left running.
                            if (StartTimes.Count < 1)
                            {
                                _broker.Stop();
                                var allErrors = ErrorsAfterWorkerStart.ContainsKey(workerProcess.Id)
                                    ? ErrorsAfterWorkerStart[workerProcess.Id]
                                    : "";
                                // Joins the buffered lines onto one log line; a worker with no
                                // buffered stderr contributes an empty string.
                                allErrors = allErrors.Replace(Environment.NewLine, " ");
                                var message = "Failed to start any worker, abandoning Fdm Build Service. Worker Stderr: " + allErrors;
                                Logger.Error(message);
                                throw new Exception(message);
                            }

                            return; // Worker died too quickly. So just give-up the respawn.
                        }
                        else
                        {
                            Logger.Debug("FDM Build Broker is respawning an exited worker.");
                        }
                    }
                    else
                    {
                        Logger.Debug("FDM Build Broker is respawning an exited worker with unknown process Id!");
                    }

                    // The same Process object is started again, so its id changes but it stays in
                    // _availableWorkers. StartWorker records a fresh stopwatch for the new id. The
                    // broker knows a worker by its identity once, so the new process gets a new one.
                    workerProcess.StartInfo.Arguments = System.Text.RegularExpressions.Regex.Replace(workerProcess.StartInfo.Arguments, @"--identity \S+", "--identity " + Guid.NewGuid());
                    StartWorker(workerProcess);

                    return;
                }

                // An exit event that arrives after shutdown has begun is ignored.
                if (!_allowRespawn)
                {
                    return;
                }

                // Reached only when respawn is allowed and the sender is not a Process.
                throw new Exception("Getting worker exited event from non-Process object!");
            }
        }

        /// <summary>
        /// Starts the worker and records its stopwatch under the new pid.
        /// </summary>
        private static void StartWorker(Process worker)
        {
            worker.Start();
            StartTimes[worker.Id] = Stopwatch.StartNew();

            try
            {
                // A restarted Process object can still have the previous run's asynchronous read
                // pending, so it is cancelled before a new one begins; on a first start there is
                // none and the exception is ignored.
                worker.CancelErrorRead();
            }
            catch
            {
                // ignored if there was no pending operation
            }

            try
            {
                worker.BeginErrorReadLine();
            }
            catch (InvalidOperationException e)
            {
                Logger.Warn(e, "Failed to start read stream on StandardError for worker " + worker.Id);
            }
        }

        /// <summary>
        /// Kills the worker whose pid matches the snapshot. Its Exited event then goes through
        /// onWorkerExit, which restarts it if it had run for at least 5000 ms.
        /// </summary>
        private static void onWorkerUnresponsive(object sender, WorkerSnapshot snapshot)
        {
            foreach (var proc in _availableWorkers)
            {
                if (proc.Id == snapshot.Status.processId)
                {
                    Logger.Debug("FDM Build Broker is killing unresponsive worker and requeing its request, if any.");
                    proc.Kill();
                }
            }
        }

  
        /// <summary>
        /// A GUID makes collisions unlikely, and the creation loop in RunOptionsAndReturnExitCode
        /// retries if one happens.
        /// </summary>
        private static string GenerateWaitEventHandleName()
        {
            return $"FDMBuildSignal_{Guid.NewGuid()}";
        }
    }
}
