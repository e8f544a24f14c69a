/*
 * Starts the ZaldeRio Web API as a self-hosted HTTP server on localhost and lets only one instance
 * run at a time, using a named mutex. Main sets up logging and takes the port from the command
 * line or from config. It then registers routes, filters, the dependency container and a message
 * handler, and opens the server. After that it waits until the user types -1 or the connectivity
 * controller raises ExitRequested. OnExit runs outside Main's loop and signals it only through the
 * volatile _exitRequested flag.
 */
using Common.Shared;
using Firebase.Storage;
using ZaldeRio.App_Start;
using ZaldeRio.Controllers;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web.Http;
using System.Web.Http.SelfHost;
using Common.LoggerWrapper;
using Autofac;
using Autofac.Integration.WebApi;
using NotificationService;
using ZaldeRio.Infrastructure;
using ZaldeRio.Interfaces;
using Autofac.Core;
using System.ServiceModel;
using System.Net.Http.Headers;
using System.Net.Http.Formatting;

namespace ZaldeRio
{
    class Program
    {
        /// <summary>
        /// Requests initial ownership on creation. In a second process the name already exists, so
        /// no ownership is granted and the zero-timeout WaitOne in Main fails.
        /// </summary>
        private static Mutex _mutex = new Mutex(true, "ORIGIN-SVC-{EADC4291-96F7-43FC-AB97-7B6B2342F48}");
        private static HttpSelfHostServer _server = null;
        /// <summary>
        /// Volatile because OnExit writes it outside Main's thread while Main's loop keeps reading
        /// it.
        /// </summary>
        private static volatile bool _exitRequested;

        static int Main(string[] args)
        {
            InitializeLoggerParameters();

            // Arguments are lowercased, so "/Silent" and "/PORT 9000" match the checks below.
            var arguments = args.OfType<string>().Select(x => x.ToLower()).ToList();

            // A zero timeout returns at once. It succeeds in the first instance, whose thread
            // already owns the mutex from its construction.
            if (_mutex.WaitOne(TimeSpan.Zero, true))
            {
                string optionalPort = arguments.Where(x => x.StartsWith("/port")).FirstOrDefault();
                string port = null;

                if (optionalPort != null)
                {
                    // The form "/port N" as a single argument is stripped; a bare "/port" takes the
                    // following argument.
                    int portIndex = arguments.IndexOf(optionalPort);
                    port = (optionalPort == "/port" && portIndex + 1 < arguments.Count) ? arguments[portIndex + 1] : optionalPort.Replace("/port ", "");
                    Logger.Instance.Debug("Got custom port to use: " + port);
                }

                if (port == null)
                {
                    port = ConfigurationManager.AppSettings["DefaultApiServicePort"];
                }

                string baseAddress = "http://localhost:" + port;
                var config = new HttpSelfHostConfiguration(baseAddress) { HostNameComparisonMode = HostNameComparisonMode.Exact, MaxReceivedMessageSize = 8048576 };

                RouteConfig.RegisterRoutes(config);
                FilterConfig.RegisterGlobalFilters(config.Filters);

                ContainerConfig.RegisterComponents(config);

                // Resolved from the dependency resolver after RegisterComponents has received
                // config, so the environment settings are imported before the server opens.
                config.DependencyResolver.GetService<IEnvironmentService>().ImportEnvironmentSettings();

                config.MessageHandlers.Add(new HttpRequestMetadataHandler());

                // Lets the JSON formatter answer requests that accept text/html, so a browser
                // receives JSON.
                config.Formatters.JsonFormatter.SupportedMediaTypes.Add(new MediaTypeHeaderValue("text/html"));

                // Disposal at the end of this block covers the -1 exit path as well as OnExit.
                using (_server = new HttpSelfHostServer(config))
                {
                    if (arguments.Contains("/silent"))
                    {
                        Win32.ShowWindow(Win32.GetConsoleWindow(), Win32.ShowCommand.SW_HIDE);
                    }

                    // The exit handler closes the server and ends Main's loop.
                    ConnectivityController.ExitRequested += OnExit;

                    // Blocks until the server is listening. If opening fails, Wait throws an
                    // AggregateException out of Main.
                    _server.OpenAsync().Wait();
                    Console.ForegroundColor = ConsoleColor.Green;
                    Console.WriteLine("The ZaldeRio API has been initiated and is now accessible at the address " + baseAddress + ".");                 
                    Console.ResetColor();

                    string userInput = string.Empty;
                    // Interactive mode reads one line per pass, so the exit flag is checked after
                    // each line entered. Silent mode takes no console input and instead polls the
                    // flag every 10 seconds.
                    while (userInput != "-1" && !_exitRequested)
                    {
                        if (!arguments.Contains("/silent"))
                        {
                            Console.WriteLine("To stop the service and exit write -1 in this console.");
                            userInput = Console.ReadLine();
                        }
                        else
                        {
                            Thread.Sleep(TimeSpan.FromSeconds(10));
                        }
                    }
                }
            }
            else
            {
                if (!arguments.Contains("/silent"))
                {
                    Console.WriteLine("Zalderio is already running or the port is closed! Press any key to exit the application.");
                    Console.Read();
                }
                else
                {
                    Logger.Instance.Info("ZaldeRio is already running or the port is closed! closing this instance.");
                }

                // Exit code 1 marks a duplicate instance; a normal shutdown returns 0.
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Brackets setup with logger stamps. Any failure reading the settings, such as a missing
        /// key making Path.Combine or int.Parse throw, is logged as fatal, and startup continues.
        /// </summary>
        private static void InitializeLoggerParameters()
        {
            Logger.Instance.StampStart();

            try
            {
                string loggerFolder = ConfigurationManager.AppSettings["LoggerFolder"];
                string loggerFileName = ConfigurationManager.AppSettings["LoggerFileName"];
                string logFilepath = Path.Combine(loggerFolder, loggerFileName);

                int sizeInBytes = int.Parse(ConfigurationManager.AppSettings["LoggerLogSizeInBytes"]);
                int numberOfLogFiles = int.Parse(ConfigurationManager.AppSettings["LoggerNumberOfLogFiles"]);

                LoggerConfigure.InitLoggerPath(logFilepath, 0);
            }
            catch (Exception ex)
            {
                Logger.Instance.Fatal("Failed to initialize logger parameters:", ex);
            }

            Logger.Instance.StampEnd();
        }

        /// <summary>
        /// Being async void, it returns to the event raiser at the first await. The flag is set
        /// only after the server has closed and been disposed.
        /// </summary>
        private static async void OnExit()
        {
            Logger.Instance.Debug("OnExit called, stopping Web API");
            await _server.CloseAsync();
            _server.Dispose();
            _exitRequested = true;
            Logger.Instance.Debug("Stopped Web API");
        }

    }
}
