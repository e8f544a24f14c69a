/*
 * Collects sanitized printer logs for printers whose IP address appears in InsightPrinterList,
 * zips them into a temporary archive, and uploads the package with the BI2 flag set.
 * ProcessPrinter filters by IP address, fetches logs since the given watermark, builds the archive
 * with the base class's CreatePrinterLogsArchive, and removes every temporary file afterwards. The
 * upload and watermark overrides block on the reporting API tasks, so their failures surface as
 * AggregateException inside ProcessPrinter or its caller. Reporting API errors for a printer are
 * logged and tracked rather than rethrown.
 */
using GathererRefactor.Configuration;
using GathererRefactor.Models;
using GathererRefactor.ReportingApi;
using GathererRefactor.ReportingApi.CustomExceptions;
using GathererRefactor.ReportingApi.Models;
using Gatherer;
using Gatherer.CustomExceptions;
using Gatherer.Facade;
using log4net;
using PrinterServiceModels;
using Sentry;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Security.Cryptography;
using Gatherer.Model;

namespace Gatherer
{
    internal class InsightLogsProcessor : PrinterLogsProcessor
    {
        public InsightLogsProcessor(
            IConfig config,
            IPrinterServiceConnection psConnection,
            IReportingApiService reportingApiService,
            IErrorTracker errorTracker,
            IAssemblyUtil assemblyUtil,
            IZipFactory zipFactory,
            IFileSystem fileSystem = null)
            : base(config, psConnection, reportingApiService, errorTracker, assemblyUtil, zipFactory, fileSystem)
        {
            log = LogManager.GetLogger(typeof(InsightLogsProcessor));
        }

        protected override void ProcessPrinter(GathererPrinter printer, string watermark)
        {
            log.Info($"Processing printer logs {printer.Id}, watermark: {watermark} ");

            // The first access runs InsightPrinterList's static constructor, which reads
            // modeler.setup and may exit the process. The match is an exact comparison of IP
            // strings.
            if (!InsightPrinterList.PrinterList.Contains(printer.IpAddress))
            {
                log.Info($"Skipping printer logs for printer {printer.Id}.  Printer not in Insight list");
                return;
            }

            try
            {
                var result = psConnection.GetSanitizedLogs(printer.Id, watermark);

                // Returning here skips archive creation; the finally below is not reached, because
                // no temporary files exist yet.
                if (result.Logs == null || result.Logs.Count == 0)
                {
                    log.InfoFormat("Printer {0} has no new log data ", printer.Id);
                    return;
                }

                // GetTempFileName creates an empty file on disk, and the archive is a second path
                // with ".zip" appended, so the finally deletes both.
                var tempFile = Path.GetTempFileName();
                var logArchive = tempFile + ".zip";
                // Passed as the embeddedHaspSerial argument, so Insight uploads always send a null
                // EmbeddedHaspSerial.
                var modelServerTypesSettingsFile = (string) null;

                try
                {
                    CreatePrinterLogsArchive(logArchive, result);
                    UploadLogFilePackage(printer, logArchive, result, modelServerTypesSettingsFile);
                }
                finally
                {
                    // Log files are deleted whether or not archiving or the upload succeeded; the
                    // archive is deleted only if it was actually created.
                    result.Logs.ForEach(file => fileSystem.File.Delete(file.FileName));

                    if (fileSystem.File.Exists(logArchive))
                    {
                        fileSystem.File.Delete(logArchive);
                    }

                    fileSystem.File.Delete(tempFile);
                }
            }
            catch (AggregateException ae)
            {
                // Handle rethrows a new AggregateException holding any inner exception that is not
                // a ReportingApiException. Because it is thrown from a catch block, the sibling
                // catches below do not see it, and it leaves the method after the finally logs.
                ae.Handle(e =>
                {
                    if (!(e is ReportingApiException))
                    {
                        return false;
                    }

                    log.Error("Could not upload printer logs", e);
                    errorTracker.Track(e);
                    return true;
                });
            }
            catch (ReportingApiException e)
            {
                log.Error("Could not upload printer logs", e);
                errorTracker.Track(e);
            }
            catch (Exception e)
            {
                // Other exceptions are tracked but not logged.
                errorTracker.Track(e);
            }
            finally
            {
                log.Info($"Done processing printer {printer.Id}");
            }
        }

        protected override void UploadLogFilePackage(GathererPrinter printer, string logArchivePath, GathererSanitizedLogsResponse logs,
            string embeddedHaspSerial)
        {
            // Wait blocks until the upload finishes and wraps task failures in AggregateException,
            // which ProcessPrinter unpacks.
            reportingApiService.UploadLogFilePackage(new UploadLogFilePackageRequest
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
                IsBi2Enabled = true // insight logs are processed by default
            }).Wait();
        }

        protected override Dictionary<Tuple<String, String>, String> GetPrinterLogWatermarks(List<GathererPrinter> printers)
        {
            // Unlike the history watermarks, this request also carries the account id. The result
            // maps a pair of strings to each printer's watermark.
            var asyncResult = reportingApiService.GetPrinterLogWatermarks(new GetPrinterWatermarksRequest
            {
                Printers = printers,
                DataServiceVersion = dataServiceVersion,
                PrinterServiceVersion = printerServiceVersion,
                IsBi2Enabled = true // insight logs are processed by default
            }, config.AccountId);
            asyncResult.Wait();
            return asyncResult.Result;
        }
    }
}
