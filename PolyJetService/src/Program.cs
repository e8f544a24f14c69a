/*
 * Starts a single instance of the HTTP service and keeps it running until told to stop. Main uses
 * a named mutex to stop a second process from starting. It lowercases the arguments, then sets up
 * logging, CPU affinity and the parameters database. It builds the listening URL from a port
 * argument or configuration and creates a Nancy host through PolyJetBootstrap. The host is started
 * only in an interactive or Mono session. The main thread then waits for console input of -1 or
 * for ConnectivityModule.ExitRequested, whose handler OnExit stops the host and sets a flag the
 * wait loop reads.
 */
using Common.LoggerWrapper;
using Nancy.Hosting.Self;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Common.Shared;
using PJService.Logic.Modules;
using PJService.Logic.Wrapper;
using System.Configuration;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace PolyJetService
{
    static class Program
    {
        #region static Members
        /// <summary>
        /// Shared by Main and OnExit; OnExit sets it to null so the finally block in Main does not
        /// stop and dispose it a second time.
        /// </summary>
        static NancyHost nancyHost { get; set; }

        /// <summary>
        /// Written by OnExit and read by the wait loop in Main; volatile makes the loop see the
        /// write without other synchronization.
        /// </summary>
        private static volatile bool exitRequested;

        private static string GetHelpText()
        {
            StringBuilder help = new StringBuilder();

            help.AppendLine(@"The purpose of this service is to expose a communication layer interface for PolyJet oriented services.");
            help.AppendLine();
            help.AppendLine(@"Use command line to set some flags:");
            help.AppendLine();
            help.AppendLine(@"/silent - Hides the console window;");
            help.AppendLine(@"/port PORT_NUM - Will indicate the API which port to use (default to 57006);");
            help.AppendLine(@"/verbose - logs extra info");
            help.AppendLine(@"/? - this help");
            help.AppendLine(@"/help - this help");

            return help.ToString();
        }

        /// <summary>
        /// Lowercases every argument so later Contains checks match any casing, for example
        /// "/SILENT" becomes "/silent"; a null or empty array gives an empty list.
        /// </summary>
        private static List<string> SetReceivedArguments(string[] args)
		{
            if ((args != null) && (args.Length > 0))
            {
                return args.OfType<string>().Select(x => x.ToLower()).ToList();
            }
            else
            {
                return new List<string>();
            }

        }
        #endregion

        #region DB Init Members
        /// <summary>
        /// Failures are logged as fatal but swallowed, so startup goes on without a configured
        /// database.
        /// </summary>
        private static void InitializeParametersDatabase()
        {
            Logger.Instance.StampStart();

            try
            {
                DatabasesPathHelper helper = new DatabasesPathHelper();

                var dataFolder = ConfigurationManager.AppSettings["StudioDataFolder"];
                var dbPath = helper.GetPolyJetClientDatabasePath("StudioDataFolder");
                var backupPath = helper.GetPolyJetClientDatabaseBackupPath("StudioDataFolder");

                // A false result is turned into an exception so it reaches the same fatal log as a
                // thrown error.
                if (!CDbClr.SetDefaultDatabaseFilesPath(dataFolder, dbPath, backupPath))
                {
                    throw new Exception("Failed to initialize the DB!");
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Fatal("Failed to initialize parameters database:", ex);
            }

            Logger.Instance.StampEnd();
        }

        private static void InitializeLoggerParameters()
        {
            Logger.Instance.StampStart();

            try
            {
                var loggerFolder = ConfigurationManager.AppSettings["LoggerFolder"];
                var loggerFileName = ConfigurationManager.AppSettings["LoggerFileName"];
                // A missing folder or file name setting makes this throw, which skips
                // InitLoggerPath and is logged below.
                var logFile = Path.Combine(loggerFolder, loggerFileName);

                // A missing or non-integer value for either size setting throws here, which also
                // skips InitLoggerPath.
                Int32 ignore = Int32.Parse(ConfigurationManager.AppSettings["LoggerLogSizeInBytes"]);
                ignore = Int32.Parse(ConfigurationManager.AppSettings["LoggerNumberOfLogFiles"]);

                LoggerConfigure.InitLoggerPath(logFile);
            }
            catch (Exception ex)
            {
                Logger.Instance.Fatal("Failed to initialize logger parameters:", ex);
            }

            Logger.Instance.StampEnd();
        }
        #endregion

        #region Instanciation Members

        /// <summary>
        /// Named, so every process opening it shares one system object; Main tests ownership with
        /// WaitOne to detect an instance already running.
        /// </summary>
        private static Mutex mutex = new Mutex(true, "PJ-SVC-{F334D6BF-9A84-466E-B8FB-1BD37EA15A1E}");

        /// <summary>
        /// With URL reservation on, the host creates the needed reservations itself; otherwise
        /// RewriteLocalhost is off, so the host listens on the URL exactly as given. dumpRequests
        /// decides whether the bootstrapper gets a record directory.
        /// </summary>
        private static NancyHost InitializeHost(string baseUrl, bool shouldReserveUrlAcl, bool dumpRequests)
        {
            HostConfiguration hostConfiguration;
            if (shouldReserveUrlAcl)
            {
                hostConfiguration = new HostConfiguration {
                    UrlReservations = new UrlReservations {
                        CreateAutomatically = true
                    }
                };
            }
            else
            {
                hostConfiguration = new HostConfiguration {
                    RewriteLocalhost = false
                };
            }
            return new NancyHost(new PolyJetBootstrap(requestRecordDir: dumpRequests ? @"C:/KatanaDownload/" : null), hostConfiguration, new Uri(baseUrl));
        }
        #endregion

        /// <summary>
        /// Subscribed to ConnectivityModule.ExitRequested; the flag set at the end makes the wait
        /// loop in Main end on its next check.
        /// </summary>
        private static void OnExit()
        {
            Logger.Instance.Debug("OnExit called, stopping Nancy host");
            nancyHost.Stop();
            nancyHost.Dispose();
            nancyHost = null;
            exitRequested = true;
            Logger.Instance.Debug("Stopped Nancy host");
        }

		private static int Main(string[] args)
        {
            
            List<string> arguments = SetReceivedArguments(args);

            // A zero timeout tests ownership without blocking; a second instance gets false and
            // goes to the branch that returns 1.
            if (mutex.WaitOne(TimeSpan.Zero, true))
            {
                try
                {
                    // "/nice" raises priority to High only for startup; it drops back to Normal
                    // once the host is created.
                    bool toCallPrio = arguments.Contains("/nice");

                    if (toCallPrio)
                    {
                        SetProcessPrio(ProcessPriorityClass.High);
                    }

                    InitializeLoggerParameters();

                    try
                    {
                        // An affinity failure is logged and does not stop startup.
                        Extensions.SetAffinityWithEmbedded(Process.GetCurrentProcess());
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Fatal("Failed to set affinity:", ex);
                    }
                    InitializeParametersDatabase();

                    nancyHost = null;

                    try
                    {
                        string customPort = null;
                        // Takes the first argument that starts with "/port" and strips the "/port
                        // " prefix. For example, "/port 8080" yields "8080". A bare "/port" takes
                        // the following argument.
                        string portParam = arguments.Where(x => x.StartsWith(@"/port")).FirstOrDefault();

                        if (portParam != null)
                        {
                            // Uses IndexOf on the lowercased list, so it finds the first
                            // occurrence, the same element found above.
                            int portIndex = arguments.IndexOf(portParam);
                            customPort = (portParam == "/port" && portIndex + 1 < arguments.Count) ? arguments[portIndex + 1] : portParam.Replace("/port ", "");

                            Logger.Instance.Debug(@"Got custom port to use: " + customPort);
                        }

                        if (customPort == null)
                        {
                            // Used only when no "/port" argument was given.
                            customPort = ConfigurationManager.AppSettings["DefaultApiServicePort"];
                        }

                        // The ApiUrlToUse setting is a format string; its {0} placeholder receives
                        // the port text.
                        string baseUrl = string.Format(ConfigurationManager.AppSettings["ApiUrlToUse"], customPort);
                        Logger.Instance.Debug(@"Going to open PolyJet Service with url: " + baseUrl);

                        Logger.Verbal = arguments.Contains("/verbose");

                        // A command-line flag turns it on; otherwise the setting decides, and
                        // TryParse leaves it false when the setting is missing or not a boolean.
                        bool reserveUrlAcl = arguments.Any(x => x.ToLower() == "/reserveurlacl");   // optional: disabled by default
                        if (!reserveUrlAcl)
                        {
                            bool.TryParse(ConfigurationManager.AppSettings["reserveUrlAcl"], out reserveUrlAcl);
                        }

                        // Runs in the background without being awaited; the same call is made
                        // again synchronously before the host starts.
                        Task.Factory.StartNew(() => PolyJetServiceWrapper.GetJobManagerCompatibleApiVersion());

                        bool dumpRequests = arguments.Any(x => x.ToLower() == "/dumprequests"); // optional: disabled by default

                        // Creates the host without starting it; listening begins only at
                        // nancyHost.Start.
                        nancyHost = InitializeHost(baseUrl, shouldReserveUrlAcl: reserveUrlAcl, dumpRequests: dumpRequests);

                        if (toCallPrio)
                        {
                            SetProcessPrio(ProcessPriorityClass.Normal);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Fatal($"Could not create Poly-Jet service", ex);
                        return 1;
                    }

                    Logger.Instance.Info("API Version: " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());

                    // We don't want show the console in silent mode
                    if (Environment.UserInteractive || Type.GetType("Mono.Runtime") != null)
                    {
                        // Hiding uses Win32 console calls, so it is skipped under Mono.
                        if (arguments.Contains("/silent") && Type.GetType("Mono.Runtime") == null)
                        {
                            Win32.ShowWindow(Win32.GetConsoleWindow(), Win32.ShowCommand.SW_HIDE);
                        }

                        // Help prints and returns 0 before the host starts; with "/silent" the
                        // help request is ignored and the service runs.
                        if ((arguments.Contains("/?")) || (arguments.Contains("/help")))
                        {
                            if (!arguments.Contains("/silent"))
                            {
                                Console.WriteLine(GetHelpText());
                                Console.WriteLine();
                                Console.WriteLine(@"Click any key to exit...");
                                Console.ReadLine();
                                return 0;
                            }
                        }

                        try
                        {
                            // Subscribed before Start, so an exit request that arrives after the
                            // service is up can end the wait loop.
                            ConnectivityModule.ExitRequested += OnExit;
                            Logger.Instance.Debug("Poly-Jet service is loading...");

                            PolyJetServiceWrapper.GetJobManagerCompatibleApiVersion();

                            // A port that is already in use or not reserved shows up here as an
                            // HttpListenerException, handled below.
                            nancyHost.Start();
                            Logger.Instance.Debug("PolyJet service is ready.");

                            string cmd = String.Empty;
                            // Typing -1 or an exit request ends the loop. In silent mode cmd never
                            // changes, so the loop keeps the main thread alive until an exit request.
                            while (cmd != @"-1" && !exitRequested)
                            {
                                if (!arguments.Contains("/silent"))
                                {
                                    Console.WriteLine("To stop the service and exit write -1 in this console.");
                                    cmd = Console.ReadLine();
                                }
                                else
                                {
                                    // Silent mode checks the exit flag every 10 seconds, so an
                                    // exit request can take up to that long to end the loop.
                                    Thread.Sleep(10000);
                                }
                            }
                        }
                        catch (System.Net.HttpListenerException ex)
                        {
                            Logger.Instance.Error("PolyJet start failed, might be because the port already in use: \n" + ex);
                            Logger.Instance.Info("Closing.");
                            return 1;
                        }
                        catch (System.Exception ex)
                        {
                            Logger.Instance.Error("PolyJet start failed: " + ex);
                            Logger.Instance.Info("Exiting in 10 seconds.");
                            Thread.Sleep(TimeSpan.FromSeconds(10));
                            return 1;
                        }
                        finally
                        {
                            // Null when OnExit has already stopped and disposed the host.
                            if (nancyHost != null)
                            {
                                nancyHost.Stop();
                                nancyHost.Dispose();
                            }
                        }
                    }
                    else
                    {
                        // The host is never started in this branch; the console is hidden and Main
                        // goes on to return 0.
                        Win32.ShowWindow(Win32.GetConsoleWindow(), Win32.ShowCommand.SW_HIDE);
                    }
                }
                finally
                {
                    // Runs on every path inside the guarded block, including the early returns, so
                    // the next instance can take the mutex.
                    mutex.ReleaseMutex();
                    mutex.Dispose();
                }
            }
            else
            {
                // Without "/silent" the message waits for a key so the user can read it before the
                // process ends.
                if (!arguments.Contains("/silent"))
                {
                    Console.WriteLine("PJ API is already running or the port is closed! Press any key to exit the application.");
                    Console.Read();
                }
                else
                {
                    Logger.Instance.Info("PJ API is already running or the port is closed! closing this instance.");
                }

                return 1;
            }

            return 0;
        }

		/// <summary>
		/// Failures are logged, not thrown, so a denied priority change does not stop startup; the
		/// using block disposes the Process handle.
		/// </summary>
		private static void SetProcessPrio(System.Diagnostics.ProcessPriorityClass level)
		{
			Logger.Instance.Debug("prioritizing... " + level.ToString());

			try
			{
				using (System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess())
				{
					process.PriorityClass = level;
				}
			}
            catch (Exception ex)
            {
                Logger.Instance.Error("Failed to set cpu priority: ", ex);
            }
        }
	}
}
