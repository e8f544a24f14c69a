/*
 * Base class for per-printer processors, holding the shared services and version strings.
 * ProcessPrinters calls ProcessPrinter for each printer that has a watermark, in parallel up to
 * config.ConcurrencyLevel. The virtual members throw NotSupportedException until a subclass
 * overrides the ones its flow uses. dataServiceVersion is read from the assembly at construction,
 * while printerServiceVersion is left for subclasses to fill in before uploading.
 */
using GathererRefactor.Configuration;
using GathererRefactor.Models;
using GathererRefactor.ReportingApi;
using log4net;
using PrinterServiceModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Gatherer.Model;

namespace Gatherer
{
    public class PrinterProcessor
    {
        protected IConfig config;
        protected string dataServiceVersion;
        protected IErrorTracker errorTracker;
        /// <summary>
        /// Not set here; a subclass must assign it before ProcessPrinters logs.
        /// </summary>
        protected ILog log;
        protected IPrinterServiceConnection psConnection;
        protected IReportingApiService reportingApiService;
        protected Facade.IZipFactory zipFactory;
        /// <summary>
        /// Null until a subclass assigns it; PrinterLogsProcessor reads it from the printer service
        /// connection.
        /// </summary>
        protected string printerServiceVersion;

        public PrinterProcessor(IConfig config, IPrinterServiceConnection psConnection, IReportingApiService reportingApiService,
            IErrorTracker errorTracker, Facade.IAssemblyUtil assemblyUtil, Facade.IZipFactory zipFactory)
        {
            this.psConnection = psConnection;
            this.reportingApiService = reportingApiService;
            this.zipFactory = zipFactory;
            this.config = config;
            this.errorTracker = errorTracker;
            // Read once and sent as DataServiceVersion in later requests.
            dataServiceVersion = assemblyUtil.GetVersion();
        }

        protected virtual void ProcessPrinter(GathererPrinter printer, string watermark)
        {
            throw new NotSupportedException();
        }

        protected virtual void ProcessPrinter(GathererPrinter printer, string watermark, RequestType requestType)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A negative maxParallel, the default, uses config.ConcurrencyLevel; otherwise the smaller
        /// of the two is used. For example, ConcurrencyLevel 4 gives 1 with maxParallel 1, and 4
        /// with maxParallel 8. The call blocks until every printer is done, and Parallel.ForEach
        /// rethrows the body's exceptions together as an AggregateException.
        /// </summary>
        protected void ProcessPrinters(List<GathererPrinter> printers, Dictionary<Tuple<string, string>, string> printerWatermarks, RequestType requestType = RequestType.Unknown, int maxParallel = -1)
        {
            Parallel.ForEach(printers, new ParallelOptions { MaxDegreeOfParallelism = maxParallel < 0 ? config.ConcurrencyLevel : Math.Min(config.ConcurrencyLevel, maxParallel) }, printer =>
            {
                // The vendor is lower-cased but the id is used as is, so watermark keys must carry
                // lower-case vendors to match.
                var vendorId = Tuple.Create(printer.Vendor.ToLower(), printer.Id);
                if (printerWatermarks.ContainsKey(vendorId))
                {
                    // Only full requests for pbf printers, in any letter case, take the overload
                    // that forwards the request type; every other printer takes the watermark-only
                    // overload.
                    if (requestType == RequestType.Full && printer.Vendor.Equals("pbf", StringComparison.OrdinalIgnoreCase))
                    {
                        ProcessPrinter(printer, printerWatermarks[vendorId], requestType);
                    }
                    else
                    {
                        ProcessPrinter(printer, printerWatermarks[vendorId]);
                    }

                    return;
                }

                // On Upgrade from ABP tp ABP2, sometimes printer's ID can be changed, due to which printers cannot be identified by Gatherer. Instead Gatherer can identify the printers with vendor + serialnumber
                vendorId = Tuple.Create(printer.Vendor.ToLower(), printer.SerialNumber);
                // The fallback key puts the serial number in place of the id, for example ("pbf",
                // "SN123"); the printer object passed on is unchanged.
                if (printerWatermarks.ContainsKey(vendorId))
                {
                    log.Info($"Printer id for {printer.Id} with serial {printer.SerialNumber} is missing in watermark response, trying to lookup by serial number");
                    if (requestType == RequestType.Full && printer.Vendor.ToLower().Equals("pbf"))
                    {
                        ProcessPrinter(printer, printerWatermarks[vendorId], requestType);
                    }
                    else
                    {
                        ProcessPrinter(printer, printerWatermarks[vendorId]);
                    }

                    return;
                }

                // A printer that matches neither key is skipped, leaving only this log line.
                log.Info($"Printer {printer.Id} with serial {printer.SerialNumber} not contained in watermark response, not processing");
            });

            log.Info("Done processing printer logs");
        }

        /// <summary>
        /// This and the remaining virtual members throw NotSupportedException, so calling one that
        /// a subclass has not overridden fails at once.
        /// </summary>
        public virtual GathererPrinterHistory AnonymizePrinterHistory(GathererPrinterHistory printerHistory)
        {
            throw new NotSupportedException();
        }

        protected virtual void UploadLogFilePackage(GathererPrinter printer,
            string logArchivePath,
            GathererSanitizedLogsResponse logs,
            string embeddedHaspSerial)
        {
            throw new NotSupportedException();
        }

        protected virtual Dictionary<Tuple<string, string>, string> GetPrinterLogWatermarks(List<GathererPrinter> printers)
        {
            throw new NotSupportedException();
        }

        protected virtual Dictionary<Tuple<string, string>, string> GetPrinterHistoryWatermarks(List<GathererPrinter> printers)
        {
            throw new NotSupportedException();
        }

        protected virtual void UploadHistoryFile(GathererPrinter printer, byte[] zipData, bool isFullHistory)
        {
            throw new NotSupportedException();
        }
    }
}
