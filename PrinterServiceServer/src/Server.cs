using System;
using System.Diagnostics;
using System.Threading.Tasks;
using NLog;
using PrinterService;
using PrinterService.Config;
using PrinterService.Protobuf;
using PrinterService.Transports;

namespace PrinterServiceServer
{
  public class Server<TTransportType> where TTransportType : AlveRia.Transports.ITransport
  {
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    private readonly PluginManager _pluginManager;

    private readonly TTransportType _transport;

    /// <summary>
    /// Measures and logs construction time even when a step throws, since the timing log sits in
    /// finally.
    /// </summary>
    public Server(IPrinterServiceConfig config, TransportFactory<TTransportType> factory)
    {
      // Start the profiling
      Stopwatch stopWatch = new Stopwatch();

      try
      {
        stopWatch.Start();

        // Set up the Unhandled Exception handlers
        AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        // Registered before anything else is built so failures during plugin or transport setup
        // still get logged.
        TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

        // Report the versions of our components
        Logger.Info("Creating Server");
        Logger.Info("  Plugin Manager: " + VersionOf(typeof(PluginManager)));

        // Create the Plugin Manager we'll use to handle all API calls
        _pluginManager = new PluginManager(config);

        // Then create the transport to carry messages between us and clients
        _transport = factory.CreateTransport(config,
            new PrinterServiceApiBinding(_pluginManager),
            new PrinterServiceEventBinding(_pluginManager),
            PrinterServiceMessageValidator.Instance,
            PrinterServiceTransportErrorBuilder.Instance);

        Logger.Info("  Transport:   " + VersionOf(_transport.GetType()));
      }
      finally
      {
        // Stop the profiling and log the result
        stopWatch.Stop();
        TimeSpan ts = stopWatch.Elapsed;

        // Hundredths of a second come from milliseconds divided by ten, e.g. 1.237 s logs as
        // 00:00:01.23.
        var elapsedTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds / 10:00}";
        Logger.Info("Created Server elapsed:" + elapsedTime);
      }
    }

    public TTransportType Transport
    {
      get { return _transport; }
    }

    public void Start()
    {
      Logger.Info("Start server");

      // The transport starts before the plugins, so requests can be accepted while plugins are
      // still starting.
      _transport.Start();

      _pluginManager.Start();
    }

    public void Stop()
    {
      Logger.Info("Stop server");

      // Stop uses the same order as Start: the transport goes down first, then the plugins.
      _transport.Stop();

      _pluginManager.Stop();
    }

    /// <summary>
    /// Determine the version of a supplied type
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private static string VersionOf(Type type)
    {
      var version = "Unknown";

      try
      {
        version = System.Diagnostics.FileVersionInfo
          .GetVersionInfo(type.Assembly.Location)
          .FileVersion;
      }
      catch
      {
        // Best effort.  Silently fail if there is a problem finding the version
      }

      return version;
    }

    private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      var ex = e.ExceptionObject as Exception;

      if (ex != null)
      {
        Logger.Error(ex, "CurrentDomain.UnhandledException");
      }
      else
      {
        // The thrown object need not derive from Exception, so its text is logged instead.
        Logger.Error("CurrentDomain.UnhandledException: " + e.ExceptionObject);
      }
    }

    private static void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
    {
      // Flatten unwraps nested AggregateExceptions so each root failure is logged separately.
      foreach (var ex in e.Exception.Flatten().InnerExceptions)
      {
        Logger.Error(ex, "TaskScheduler.UnobservedTaskException");
      }
    }
  }
}
