/*
 * Restarts the print data service: it kills every instance already running in this process's
 * session, then, unless "-stop" was passed, starts a fresh one from the launcher's folder with
 * "-console" put before the given arguments. Any failure is logged and sent to the error tracker.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace GathererServiceLauncher
{
    internal class Program
    {
        const string GcPrintDataServiceProcessName = "gc_print_data_service";
        const string GcPrintDataServiceExe = "gc_print_data_service.exe";
        // Under Mono a managed exe's process is named after mono (mono-sgen), so the data service is
        // found by the exe its command line runs.
        static bool RunsExe(Process process, string exe)
        {
            try
            {
                // The cmdline file holds NUL-separated arguments. Comparing file names matches the
                // exe from any directory. A read failure, such as an exited process, counts as no
                // match.
                return System.IO.File.ReadAllText($"/proc/{process.Id}/cmdline").Split('\0').Any(arg => System.IO.Path.GetFileName(arg) == exe);
            }
            catch (Exception)
            {
                return false;
            }
        }

        static void Main(string[] args)
        {
            var config = new Gatherer.ZalneVikConfig();
            var errorTracker = new Gatherer.SentryErrorTracker(Sentry.Extensibility.HubAdapter.Instance, config);
            log4net.Config.XmlConfigurator.Configure();
            var logger = log4net.LogManager.GetLogger(typeof(Program));

            // For example, args {"-a","b"} give "-console -a b"; empty args give "-console " with
            // a trailing space.
            var argumentString = "-console " + String.Join(" ", args);

            try
            {
                // The session filter leaves instances belonging to other sessions running.
                foreach (var p in (Type.GetType("Mono.Runtime") == null ? Process.GetProcessesByName(GcPrintDataServiceProcessName) : Process.GetProcesses().Where(q => RunsExe(q, GcPrintDataServiceExe)).ToArray())
                    .Where(p => p.SessionId == Process.GetCurrentProcess().SessionId)
                    .ToArray())
                {
                    logger.Info($"Killing {GcPrintDataServiceProcessName} process {p.Id}");
                    p.Kill();
                }
                // "-stop" still runs the kill loop above and only skips the launch.
                if (!Array.Exists(args, arg => arg == "-stop"))
                {
                    logger.Info($"Launching {GcPrintDataServiceExe}");
                    var process = new Process();
                    process.StartInfo.FileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GcPrintDataServiceExe);
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.Arguments = argumentString;
                    process.Start();
                    logger.Info($"Started {GcPrintDataServiceExe} process with PID {process.Id}");
                }
            }
            catch (Exception ex)
            {
                logger.Error($"Could not start {GcPrintDataServiceExe}", ex);
                // A Kill failure also lands here, which skips the remaining kills and the launch.
                errorTracker.Track(ex, null, null);
            }
        }
    }
}
