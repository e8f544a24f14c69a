/*
 * Builds the static list of printer IP addresses from modeler.setup, located under the common
 * application data folder for the profile named by the first command-line argument. The static
 * constructor runs once, on first access to the class, and ends the process with code -1 if the
 * file does not exist.
 */
using System;
using System.Collections.Generic;
using log4net;
using Sentry;

namespace Gatherer
{
    /// <summary>
    /// Class designed for Insight gatherer to be able to read printers from the modeler.setup file
    /// </summary>
    static class InsightPrinterList
    {
        private static List<string> _printerList;
        private static ILog _log;

        public static List<string> PrinterList {
            get { return _printerList; }
        }

        /// <summary>
        /// Static constructor which checks the printer configuration settings
        /// </summary>
        static InsightPrinterList()
        {
            _printerList = new List<string>();
            _log = log4net.LogManager.GetLogger(typeof(InsightPrinterList));
            // Element [0] is the program path, so [1] is the first user argument. If it is
            // missing, the exception is raised inside the static constructor and surfaces as a
            // TypeInitializationException on first access.
            var profile = System.Environment.GetCommandLineArgs()[1];
            // Resolves to
            // CommonApplicationData\Brisavia\FDMControlCenter\{profile}\modelers\modeler.setup.
            string modelerFilePath = System.IO.Path.Combine(System.IO.Path.Combine(
                System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Brisavia",
                "FDMControlCenter",
                profile), "modelers", "modeler.setup");
            if (System.IO.File.Exists(modelerFilePath))
            {
                _log.Info($"Path to modeler.setup file: {modelerFilePath}");
            }
            else
            {
                _log.Error($"Exiting InsightGatherer.  Modeler.setup file does not exist.");
                Environment.Exit(-1);
            }

            ModelServerTypes.ModelersByName mbn = new ModelServerTypes.ModelerSetupCollection(modelerFilePath).ModelerList;

            // Adds one IP address per modeler, in index order; duplicates are kept.
            for (int i = 0; i < mbn.Count; i++)
            {
                var modeler = mbn.GetByIndex(i);
                _printerList.Add(modeler.IPAddress);
            }
        }
    }
}
