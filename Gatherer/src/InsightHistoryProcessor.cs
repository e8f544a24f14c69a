/*
 * Uploads printer history for Insight, limited to printers whose IP address is in
 * InsightPrinterList.PrinterList. For each such printer it fetches history since the given
 * watermark, anonymizes it, zips it and uploads it with IsBi2Enabled = true. Watermarks are
 * fetched for the whole list in one blocking request. Reporting API failures are logged and
 * tracked instead of ending the call.
 */
namespace Gatherer
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Principal;
    using System.Threading.Tasks;
    using Gatherer.Facade;
    using Gatherer.Model;
    using GathererRefactor.Configuration;
    using GathererRefactor.Models;
    using GathererRefactor.ReportingApi;
    using GathererRefactor.ReportingApi.CustomExceptions;
    using GathererRefactor.ReportingApi.Models;
    using PrinterServiceModels;

    class InsightHistoryProcessor : PrinterHistoryProcessor
    {
        public InsightHistoryProcessor(IConfig config, IPrinterServiceConnection psConnection,
            IReportingApiService reportingApiService, IErrorTracker errorTracker, IAssemblyUtil assemblyUtil,
            IZipFactory zipFactory) : base(config, psConnection, reportingApiService, errorTracker, assemblyUtil,
            zipFactory)
        {
            log = log4net.LogManager.GetLogger(typeof(InsightHistoryProcessor));
        }

        protected override void ProcessPrinter(GathererPrinter printer, string watermark)
        {
            log.Info("Processing printer " + printer.Id);

            if (InsightPrinterList.PrinterList.Contains(printer.IpAddress))
            {
                try
                {
                    GathererPrinterHistory history = psConnection.GetPrinterHistory(printer.Id, watermark, int.MaxValue);
                    GathererPrinterHistory newHistory = AnonymizePrinterHistory(history);
                    byte[] zipData = CreatePrinterHistoryArchive(newHistory);
                    // A null, empty or whitespace watermark gives a full-history upload. Any other
                    // value sets isFullHistory to false.
                    bool isFullHistory = string.IsNullOrWhiteSpace(watermark);
                    UploadHistoryFile(printer, zipData, isFullHistory);
                }
                catch (AggregateException e)
                {
                    // UploadHistoryFile waits on its task, so upload failures arrive wrapped in
                    // AggregateException. Handle marks each inner ReportingApiException as handled
                    // after logging and tracking it. If any inner exception has another type,
                    // Handle throws a new AggregateException holding those. Because that exception
                    // is thrown from a catch block, the sibling catch clauses below do not catch
                    // it, and it leaves the method after the finally runs.
                    e.Handle(exception =>
                    {
                        if (!(exception is ReportingApiException))
                        {
                            return false;
                        }

                        log.Error("Could not upload printer history", exception);
                        errorTracker.Track(exception);
                        return true;
                    });
                }
                catch (ReportingApiException e)
                {
                    log.Error("Could not upload printer history", e);
                    errorTracker.Track(e);
                }
                catch (Exception e)
                {
                    // Any other exception is tracked but not logged, and processing of this
                    // printer ends.
                    errorTracker.Track(e);
                }
                finally
                {
                    log.Info("Done processing printer " + printer.Id);
                }
            }
            else log.Info("Skipping printer logs for printer " + printer.Id + ".  Printer not in Insight list");
        }

        /// <summary>
        /// Sends the full printer list, not only the printers in the Insight list.
        /// </summary>
        protected override Dictionary<Tuple<string, string>, string> GetPrinterHistoryWatermarks(
            List<GathererPrinter> printers)
        {
            Task<Dictionary<Tuple<string, string>, string>> t = reportingApiService.GetPrinterHistoryWatermarks(
                new GetPrinterWatermarksRequest()
                {
                    Printers = printers,
                    DataServiceVersion = dataServiceVersion,
                    PrinterServiceVersion = printerServiceVersion,
                    IsBi2Enabled = true
                });
            t.Wait();
            return t.Result;
        }

        protected override void UploadHistoryFile(GathererPrinter printer, byte[] zipData, bool isFullHistory)
        {
            reportingApiService.UploadHistoryFile(
                new UploadHistoryFileRequest()
                {
                    Data = zipData,
                    PrinterVendor = printer.Vendor,
                    PrinterModel = printer.Model,
                    PrinterVersion = printer.PrinterVersion,
                    PrinterSerial = printer.SerialNumber,
                    PrinterServiceVersion = printerServiceVersion,
                    DataServiceVersion = dataServiceVersion,
                    UniqueId = printer.Id,
                    PrinterIpAddress = printer.IpAddress,
                    IsFullHistory = isFullHistory,
                    IsBi2Enabled = true
                }).Wait();
        }
    }
}
