/*
 * Adapts the BI2 printer-log processor to on-demand runs. The constructor sets
 * bypassPrivacyConfiguration, and the upload override sends the same package fields as an ordinary
 * BI2 upload with IsOnDemandUpload also set.
 */
using GathererRefactor.Configuration;
using System.IO.Abstractions;

namespace Gatherer
{
    public class OnDemandBi2PrinterLogsProcessor : Bi2PrinterLogsProcessor
    {
        public OnDemandBi2PrinterLogsProcessor(IConfig config, IPrinterServiceConnection psConnection, GathererRefactor.ReportingApi.IReportingApiService reportingApiService, IErrorTracker errorTracker, Gatherer.Facade.IAssemblyUtil assemblyUtil, Gatherer.Facade.IZipFactory zipFactory, IFileSystem fileSystem = null)
            : base(config, psConnection, reportingApiService, errorTracker, assemblyUtil, zipFactory, fileSystem)
        {
            // Assigned after the base constructor has finished, so code in the base constructor
            // still sees the field's earlier value.
            this.bypassPrivacyConfiguration = true;
        }

        protected override void UploadLogFilePackage(GathererRefactor.Models.GathererPrinter printer, string logArchivePath, Gatherer.Model.GathererSanitizedLogsResponse logs,
            string embeddedHaspSerial)
        {
            // Wait blocks until the upload completes and wraps any task failure in
            // AggregateException for the caller.
            reportingApiService.UploadLogFilePackage(new GathererRefactor.ReportingApi.Models.UploadLogFilePackageRequest
            {
                FilePath = logArchivePath,
                PrinterVendor = printer.Vendor,
                PrinterModel = printer.Model,
                PrinterVersion = printer.PrinterVersion,
                PrinterSerial = printer.SerialNumber,
                PrinterServiceVersion = this.printerServiceVersion,
                DataServiceVersion = this.dataServiceVersion,
                Watermark = logs.Watermark,
                UniqueId = printer.Id,
                PrinterIpAddress = printer.IpAddress,
                EmbeddedHaspSerial = embeddedHaspSerial,
                IsBi2Enabled = true, // only processed and executed for BI2
                IsOnDemandUpload = true,
            }).Wait();
        }
    }
}
