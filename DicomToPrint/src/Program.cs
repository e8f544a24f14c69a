/*
 * Entry point: configures the log file location, then creates and runs the WPF application,
 * writing the assembly version to the log once the app is initialized.
 */
using System;
using System.Reflection;
using Common.LoggerWrapper;

namespace DicomToPrint
{
    static class Program
    {
        /// <summary>
        /// WPF requires the UI thread to be single-threaded apartment.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // Runs before the App is created so that the version line goes to the configured log
            // path.
            InitializeLoggerParameters();

            var app = new App();
            app.InitializeComponent();
            Logger.Instance.Info($"Digital Anatomy Twin Version: {Assembly.GetExecutingAssembly().GetName().Version.ToString()}");

            // Blocks until the application shuts down.
            app.Run();
        }

        private static void InitializeLoggerParameters()
        {
            Logger.Instance.StampStart();

            // A failure here, such as a missing app setting, is logged as fatal and startup
            // continues.
            try
            {
                LoggerConfigure.InitLoggerPath(DicomToPrintConsts.LogsFullPath);
            }
            catch (Exception ex)
            {
                Logger.Instance.Fatal($"Failed to initialize logger parameters:", ex);
            }

            Logger.Instance.StampEnd();
        }
    }
}
