/*
 * Specializes the base printer logs processor so that its two reporting API calls are sent with
 * IsBi2Enabled = true. The base class decides when to fetch log watermarks and when to upload a
 * package; this class builds those requests from the printer's identity fields and the processor's
 * version fields. The log package is referenced by file path rather than passed as bytes. The
 * watermark request also carries the configured account id.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Threading.Tasks;
using GathererRefactor.Configuration;
using GathererRefactor.Models;
using GathererRefactor.ReportingApi;
using GathererRefactor.ReportingApi.Models;
using Gatherer.CustomExceptions;
using Gatherer.Facade;
using Gatherer.Model;
using log4net;

namespace Gatherer
{
    public class Bi2PrinterLogsProcessor : PrinterLogsProcessor
    {
        /// <summary>
        /// fileSystem is optional and is handed to the base exactly as given, null included.
        /// </summary>
        public Bi2PrinterLogsProcessor(IConfig config, IPrinterServiceConnection psConnection, IReportingApiService reportingApiService, IErrorTracker errorTracker, IAssemblyUtil assemblyUtil, IZipFactory zipFactory, IFileSystem fileSystem = null) : base(config, psConnection, reportingApiService, errorTracker, assemblyUtil, zipFactory, fileSystem)
        {
            log = LogManager.GetLogger(typeof(Bi2PrinterLogsProcessor));
        }

        protected override void UploadLogFilePackage(GathererPrinter printer, string logArchivePath, GathererSanitizedLogsResponse logs, string embeddedHaspSerial)
        {
            // The watermark comes from the sanitized logs response, not from a fresh lookup. Wait
            // blocks until the upload ends and surfaces failures as AggregateException.
            reportingApiService.UploadLogFilePackage(new UploadLogFilePackageRequest()
            {
                FilePath = logArchivePath,
                PrinterVendor = printer.Vendor,
                PrinterModel = printer.Model,
                PrinterVersion = printer.PrinterVersion,
                PrinterSerial = printer.SerialNumber,
                PrinterServiceVersion = printerServiceVersion,
                DataServiceVersion = dataServiceVersion,
                Watermark = logs.Watermark,
                UniqueId = printer.Id,
                PrinterIpAddress = printer.IpAddress,
                EmbeddedHaspSerial = embeddedHaspSerial,
                IsBi2Enabled = true
            }).Wait();
        }

        protected override Dictionary<System.Tuple<string, string>, string> GetPrinterLogWatermarks(List<GathererPrinter> printers)
        {
            Task<Dictionary<System.Tuple<string, string>, string>> t = reportingApiService.GetPrinterLogWatermarks(new GetPrinterWatermarksRequest()
            {
                Printers = printers,
                DataServiceVersion = dataServiceVersion,
                PrinterServiceVersion = printerServiceVersion,
                IsBi2Enabled = true
            }, config.AccountId);
            t.Wait();
            return t.Result;
        }
    }
}
