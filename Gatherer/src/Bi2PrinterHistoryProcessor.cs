/*
 * Specializes the base printer history processor so that both of its reporting API calls carry
 * IsBi2Enabled = true, together with the data and printer service versions. The base class drives
 * the flow. This class only supplies how watermarks are fetched for a list of printers and how one
 * printer's zipped history archive is uploaded. Both calls block on their task, so the caller
 * waits for the reporting API and receives failures as AggregateException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Gatherer.Facade;
using GathererRefactor.Configuration;
using GathererRefactor.Models;
using GathererRefactor.ReportingApi;
using GathererRefactor.ReportingApi.CustomExceptions;
using GathererRefactor.ReportingApi.Models;

namespace Gatherer
{
    public class Bi2PrinterHistoryProcessor : PrinterHistoryProcessor
    {
        public Bi2PrinterHistoryProcessor(IConfig config, IPrinterServiceConnection psConnection, IReportingApiService reportingApiService, IErrorTracker errorTracker, IAssemblyUtil assemblyUtil, IZipFactory zipFactory)
            : base(config, psConnection, reportingApiService, errorTracker, assemblyUtil, zipFactory)
        {
            log = log4net.LogManager.GetLogger(typeof(Bi2PrinterLogsProcessor));
        }

        protected override Dictionary<Tuple<string, string>, string> GetPrinterHistoryWatermarks(List<GathererPrinter> printers)
        {
            Task<Dictionary<Tuple<string, string>, string>> t = reportingApiService.GetPrinterHistoryWatermarks(
                new GetPrinterWatermarksRequest()
                {
                    Printers = printers,
                    DataServiceVersion = dataServiceVersion,
                    PrinterServiceVersion = printerServiceVersion,
                    IsBi2Enabled = true
                });
            // Wait rethrows a faulted request as AggregateException before Result is read.
            t.Wait();
            return t.Result;
        }

        protected override void UploadHistoryFile(GathererPrinter printer, byte[] zipData, bool isFullHistory)
        {
            // isFullHistory is passed through unchanged. The trailing Wait makes the upload
            // finish, or throw AggregateException, before the method returns.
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
