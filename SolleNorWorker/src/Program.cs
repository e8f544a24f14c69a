/*
 * Console entry point that parses command-line options, prepares the program-data directories,
 * starts an FdmBuildWorker and then blocks until something asks it to shut down. Shutdown can come
 * from a named event set by the broker, the broker process exiting (seen through its Exited event
 * and a 15-second polling task), the user session ending, or ESC or Ctrl+C in an interactive
 * console. Each of these paths ends in StopService, which uses the static hasExited flag so the
 * worker is stopped once and the shared signal handle is closed. The exit code is 0 on a normal
 * run, -1 on runtime errors or a help or version request, and -2 on other parse errors.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using CommandLine;
using NLog;
using NLog.Config;
using NLog.Targets;
using Peldenor.Types.Config;
using PeldenorBuildServiceWorkerConsole.Properties;
using Telnedex;
using System.Diagnostics;
using Microsoft.Win32;
using PeldenorBuildServiceWorker;

namespace PeldenorBuildServiceWorkerConsole
{
    internal class Program
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Named event opened from the name the broker passes. It is read by the main thread, the
        /// polling task and StopService, and it stays null when no name is given or no event with
        /// that name exists.
        /// </summary>
        private static EventWaitHandle signalHandle = null;
        /// <summary>
        /// Lets StopService run its body only once, although several shutdown paths may call it.
        /// </summary>
        private static bool hasExited = false;
        /// <summary>
        /// Stays -1 when no broker is given. The polling task only starts for values above zero.
        /// </summary>
        private static int brokerPid = -1;
        /// <summary>
        /// Created in RunOptionsAndReturnExitCode. StopService dereferences it, so StopService must
        /// not run before the worker exists.
        /// </summary>
        private static FdmBuildWorker _worker;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool AllocConsole();

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool AttachConsole(int dwProcessId);

        private static void EnableConsoleMode()
        {
            // if there is no console attached, then attach to it or create a new one
            try
            {
                // -1 asks Windows to attach to the parent process's console. If that fails, a new
                // console is allocated, and the result of that call is ignored.
                if (!AttachConsole(-1))
                {
                    AllocConsole();
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged, and startup continues without a console.
                Logger.Error(ex, "Error trying to attach concole");
            }
        }

        [STAThread]
        private static int Main(string[] args)
        {
            // Logged before parsing, so command lines that are rejected are still recorded.
            Logger.Info("Commandline arguments:" + string.Join(" ", args));

            // MapResult calls RunOptionsAndReturnExitCode with the parsed options on success and
            // HandleParseError otherwise. The int that either one returns becomes the process exit
            // code.
            var exitcode = Parser.Default.ParseArguments<Options>(args)
                .MapResult(
                    RunOptionsAndReturnExitCode,
                    errs => HandleParseError(errs));

           Console.WriteLine("Return code= {0}",exitcode);
 
            return exitcode;
        }

        private static int HandleParseError(IEnumerable<Error> errs)
        {
            var exitCode = -2;
            // Attaches a console so the lines below are visible when the program was started
            // without one.
            EnableConsoleMode();

            // Turns the sequence into an array once, so counting and searching it do not enumerate
            // it twice.
            var results = errs as Error[] ?? errs.ToArray();
            
            Console.WriteLine("errors {0}",results.Count());
            // The parser reports help and version requests as errors. Those map to -1, while real
            // parse errors keep -2. For example, --help gives -1 and an unknown option gives -2.
            if (results.Any(x => (x is HelpRequestedError) || (x is VersionRequestedError)))
            {
                exitCode = -1;
            }
            
            Console.WriteLine("Exit code {0}",exitCode);
            
            return exitCode;
        }

        private static int RunOptionsAndReturnExitCode(Options options)
        {
            FdmBuildServiceConfig.Instance.Config = new FdmBuildServiceUserConfig();
            var exitCode = 0;

            if (options.Console)
            {
                EnableConsoleMode();
            }

            // Done early, so later log entries no longer reach the removed target.
            if (options.NoRaygun)
            {
                DisableRaygun();
            }

            try
            {
                Telnedex.DirectoryStructure.ProductDirectory.EnsureProgramDataStructure(true);
                if (options.InitOnly)
                {
                    // Exit ends the process immediately with code 0, so the return is never
                    // reached. The directory setup is the only work done in
                    // init-only mode.
                    Environment.Exit(0);
                    return 0;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e,"Unable to create directory structure for FDM Build");
                // In init-only mode a failed setup ends the process at once. In normal mode the
                // error is only logged and startup goes on.
                if (options.InitOnly)
                {
                    Process.GetCurrentProcess().Kill();
                    return -1;
                }
            }
            // Used only in console and log messages.
            var WorkerMode = "Worker";
     
            _worker = new FdmBuildWorker(false, options.InsightDirectory, options.Identity,Settings.Default.debugStrings);
            // The worker is already running while the broker handle and process are being checked,
            // so any early exit below has to go through StopService.
            _worker.Start();

            // register signal handle if supplied as argument
   
            Logger.Info("Signal handle = " + options.SignalHandle);
            // A manual-reset event stays set once it is signalled, so every worker waiting on the
            // same name wakes up.
            if (!String.IsNullOrEmpty(options.SignalHandle))
            {
                var createdNew = false;
                signalHandle =
                    new EventWaitHandle(false, EventResetMode.ManualReset, options.SignalHandle, out createdNew);

                // createdNew means no event with this name existed, so this process has made a
                // private one that nothing else would set. It is dropped, and one of the other
                // waiting modes is used instead.
                if (createdNew)
                {
                    Logger.Error("Signal handle does not point to an existing object, ignoring.");
                    signalHandle.Close();
                    signalHandle = null;
                }
            }
           
            // store the id of the parent process that started this process
            if (options.BrokerId >= 0)
            {
                // A broker id of 0 is stored here, but the polling task runs only for ids above
                // zero.
                brokerPid = options.BrokerId;
                try
                {
                    // exit this console if the parent process exits
                    var parentProc = Process.GetProcessById(brokerPid);
                    // Without EnableRaisingEvents, the Exited event never fires.
                    parentProc.EnableRaisingEvents = true;
                    parentProc.Exited += onBrokerExit;
                }
                catch (ArgumentException)
                {
                    // GetProcessById throws ArgumentException when no process with that id is
                    // running, so the worker stops before it ever blocks.
                    Logger.Debug($"Worker shutting down because it could not attach to broker Exited event");
                    StopService();
                    return -1;
                }
            }

            // Logoff or system shutdown stops the worker.
            SystemEvents.SessionEnding += SystemEvents_SessionEndingChanging;
            // The polling lambda captures this variable rather than its value. It stays null until
            // the interactive branch assigns it, and the task then sees the new token source.
            CancellationTokenSource blockUntilExit = null;

            try
            {
                // start background task that checks the broker process
                if (brokerPid > 0)
                {
                    // Polls as a backup to the Exited event. Each shutdown branch matches how the
                    // main thread is waiting: setting the event wakes WaitOne, killing covers the
                    // endless sleep on redirected input, cancelling ends the ESC wait, and killing
                    // is used when no token source exists yet.
                    Task.Factory.StartNew(() =>
                    {
                        while (true)
                        {
                            try
                            {
                                Thread.Sleep(15000);
                                // Once the broker is gone this usually throws ArgumentException,
                                // which the first catch handles. HasExited covers a process object
                                // that can still be found but has already ended.
                                var proc = Process.GetProcessById(brokerPid);
                                if (proc.HasExited)
                                {
                                    Logger.Debug(
                                        "The worker has detected an exited broker, shutting down");
                                    if (signalHandle != null)
                                    {
                                        signalHandle.Set();
                                    }
                                    else if (Console.IsInputRedirected)
                                    {

                                        StopService();
                                        Process.GetCurrentProcess().Kill();
                                    }
                                    else if (blockUntilExit != null)
                                    {
                                        blockUntilExit.Cancel();
                                    }
                                    else
                                    {
                                        StopService();
                                        Process.GetCurrentProcess().Kill();
                                    }

                                    break;
                                }
                            }
                            catch (ArgumentException)
                            {
                                Logger.Debug(
                                    "The worker has detected an exited broker, shutting down");
                                if (signalHandle != null)
                                {
                                    signalHandle.Set();
                                }
                                else if (Console.IsInputRedirected)
                                {

                                    StopService();
                                    Process.GetCurrentProcess().Kill();
                                }
                                else if (blockUntilExit != null)
                                {
                                    blockUntilExit.Cancel();
                                }
                                else
                                {
                                    StopService();
                                    Process.GetCurrentProcess().Kill();
                                }

                                break;
                            }
                            catch (Exception ex)
                            {
                                // Any other failure is treated like a lost broker, so the worker
                                // shuts down instead of running unwatched.
                                Logger.Error(ex,
                                    "Worker encounterd error while checking if broker has shut down");
                                if (signalHandle != null)
                                {
                                    signalHandle.Set();
                                }
                                else if (Console.IsInputRedirected)
                                {

                                    StopService();
                                    Process.GetCurrentProcess().Kill();
                                }
                                else if (blockUntilExit != null)
                                {
                                    blockUntilExit.Cancel();
                                }
                                else
                                {
                                    StopService();
                                    Process.GetCurrentProcess().Kill();
                                }
                                break;
                            }
                        }

                    });
                }

                // block until the signal handle is closed or trigger it by pressing ESC
                if (signalHandle != null)
                {
                    // Returns when the broker sets the event.
                    signalHandle.WaitOne();
                }
                else if (Console.IsInputRedirected)
                {
                   
                    // ReadKey is not used when input is redirected, so the main thread sleeps with
                    // no end. The process ends through Kill from the polling task or the Exited
                    // handler.
                    Thread.Sleep(Timeout.InfiniteTimeSpan);
                }
                else
                {
                    Console.WriteLine($@"Press ESC to terminate the Peldenor Build Service {WorkerMode}");

                    blockUntilExit = new CancellationTokenSource();
                    // Setting e.Cancel keeps Ctrl+C from ending the process. It ends the wait
                    // instead, so StopService runs normally.
                    Console.CancelKeyPress += (sender, e) =>
                    {
                        e.Cancel = true;
                        blockUntilExit.Cancel();
                    };

                    Action blockUntilEscapePressed = () =>
                    {
                        while (!blockUntilExit.IsCancellationRequested)
                        {
                            // ReadKey blocks until a key is pressed, so the loop only sees a
                            // cancellation that came from elsewhere after the next key.
                            if (Console.ReadKey().Key == ConsoleKey.Escape)
                            {
                                blockUntilExit.Cancel();
                            }
                        }
                    };

                    var task = Task.Factory.StartNew(blockUntilEscapePressed, blockUntilExit.Token);
                    try
                    {
                        // Waiting with the token throws OperationCanceledException as soon as
                        // cancellation is requested, even while the reading task is still blocked
                        // in ReadKey.
                        task.Wait(blockUntilExit.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        // no-op
                    }
                }
            }
            catch (Exception e)
            {
                // A failure while waiting sets the exit code to -1, but the worker is still
                // stopped below.
                Logger.Error(e, $"Error in event loop, printed below. Error message: {e.Message}");
                exitCode = -1;
            }

            try
            {
                Logger.Debug($"{WorkerMode} ran to completion and is shutting down gracefully");
                // If another shutdown path has already run StopService, hasExited makes this call
                // return at once.
                StopService();
            }
            catch (Exception e)
            {
                Logger.Error(e,
                    String.Format(CultureInfo.InvariantCulture, $"Error while stopping FDM Build {WorkerMode}, printed below. Error message: {{0}}",
                        e.Message));
            }

            return exitCode; // success
        }
        /// <summary>
        /// Detaches the NLog target named "raygun" from every rule, deletes any rule left with no
        /// targets, then removes the target from the configuration.
        /// </summary>
        private static void DisableRaygun()
        {
            var config = LogManager.Configuration;

            //remove raygun target

            var target = config.FindTargetByName("raygun");
            Logger.Info($"Raygun target is {(target != null ? "confugured" : "not defined")}");

            try
            {
                if (target != null)
                {
                    var raygunRules = new List<LoggingRule>();

                    foreach (LoggingRule rule in config.LoggingRules)
                    {
                        // Remove returns true only for rules that held the target. A rule left
                        // with no targets would route nowhere, so it is marked for deletion.
                        if (rule.Targets.Remove(target))
                        {
                            if (rule.Targets.Count == 0)
                            {
                                raygunRules.Add(rule);
                            }
                        }
                    }

                    // The rules are collected first and removed after the loop, because removing
                    // from LoggingRules while iterating over it would break the enumeration.
                    raygunRules.ForEach(rule => config.LoggingRules.Remove(rule));

                    LogManager.Configuration.RemoveTarget(target.Name);
                    LogManager.Configuration.Reload();
                    Logger.Info("Raygun is disabled");
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to remove raygun target.");
            }
        }

        private static void SystemEvents_SessionEndingChanging(object sender, SessionEndingEventArgs e)
        {
            // Stops the worker when the user session is ending, without ending the process itself.
            StopService();
        }

        private static void StopService()
        {
            if (hasExited)
            {
                return;
            }

            // The flag is set before any stopping work, so calls that arrive during the stop
            // return immediately.
            hasExited = true;

            if (signalHandle != null)
            {
                signalHandle.Close();
            }

            // Called after the handle is closed, so a thread blocked in WaitOne is no longer tied
            // to this process's handle when the worker stops.
            _worker.Stop();
        }

        private static void onBrokerExit(object sender, EventArgs e)
        {
            Logger.Info("Detected Broker process exiting");
            // Runs on a thread-pool thread. Kill then ends the process even though the main thread
            // is still blocked.
            StopService();
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// The command-line parser fills these properties from the option attributes, using each
        /// option's short letter or long name.
        /// </summary>
        private class Options
        {
            /// <summary>
            /// The default of -1 means no broker is watched.
            /// </summary>
            [Option('b', "brokerId", Required = false, Default = -1, HelpText = "Process id of parent Broker, checked periodically for existence")]
            public int BrokerId { get; set; }

            [Option('s', "signalHandle", Required = false, Default = null, HelpText = "Signal object handle from the Broker that is used to trigger shutdown of all Workers")]
            public string SignalHandle { get; set; }

            [Option('i', "initOnly", Required = false, Default = false, HelpText = "Run Init only")]
            public bool InitOnly { get; set; }
            
            [Option('c', "console", Required = false, Default = false, HelpText = "attach console")]
            public bool Console { get; set; }
            
            [Option('t', "insight", Required = false, HelpText = "Target insight directory.")]
            public string InsightDirectory { get; set; }
            
            [Option('d', "identity", Required = false, HelpText = "Worker identity.")]
            public string Identity { get; set; }

            [Option('r', "noRaygun", Required = false, Default = false, HelpText = "No raygun")]
            public bool NoRaygun { get; set; }
         
        }
    }
}
