using System;
using System.Globalization;
using System.IO;
using GathererRefactor.Configuration;
using PrinterService.Config;

namespace Gatherer
{
    /// <summary>
    /// The data service's gatherer: it reaches the printer service in process and keeps the time of
    /// its last run in the data folder.
    /// </summary>
    public class ZalneVikGathererApi : GathererApi
    {
        private readonly IConfig _config;
        private readonly string _printerServiceProductName;

        public ZalneVikGathererApi(IConfig config, string printerServiceProductName) : base(config)
        {
            _config = config;
            _printerServiceProductName = printerServiceProductName;
        }

        private string LastRunTimeFile => Path.Combine(_config.DataDir, "lastRunTime.txt");

        protected override IPrinterServiceClient GetPrinterServiceClient()
        {
            return new PrinterServiceClient(new PrinterServiceUserConfig(_printerServiceProductName));
        }

        /// <summary>
        /// Before the first run there is no time kept, so a run is due at once.
        /// </summary>
        protected override DateTime GetLastRunTime()
        {
            return File.Exists(LastRunTimeFile)
                ? DateTime.Parse(File.ReadAllText(LastRunTimeFile), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                : DateTime.MinValue;
        }

        protected override void SetLastRunTime(DateTime startTime)
        {
            Directory.CreateDirectory(_config.DataDir);
            File.WriteAllText(LastRunTimeFile, startTime.ToString("o", CultureInfo.InvariantCulture));
        }
    }
}
