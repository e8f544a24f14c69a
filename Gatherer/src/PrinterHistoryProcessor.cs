/*
 * Uploads anonymized job history for printers, but only when personalized analytics is enabled.
 * Process fetches history watermarks, associates the printers with the configured account when
 * there is one, and then hands the printers and watermarks to ProcessPrinters. A failure in either
 * of those first two steps ends the run before any printer is handled. For each printer,
 * ProcessPrinter fetches history since its watermark, replaces job owner and name with SHA-1
 * hashes, zips the result in memory as history.json, and uploads it, flagged as full history when
 * there was no watermark. Per-printer failures are tracked and do not stop the run.
 */
using GathererRefactor.Configuration;
using GathererRefactor.Models;
using GathererRefactor.ReportingApi;
using GathererRefactor.ReportingApi.CustomExceptions;
using GathererRefactor.ReportingApi.Models;
using Gatherer.CustomExceptions;
using Gatherer.Facade;
using Gatherer.Model;
using log4net;
using Newtonsoft.Json;
using Org.BouncyCastle.Crypto.Digests;
using PrinterServiceModels;
using Sentry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Gatherer
{
    public class PrinterHistoryProcessor : PrinterProcessor
    {
        public PrinterHistoryProcessor(
            IConfig config,
            IPrinterServiceConnection psConnection,
            IReportingApiService reportingApiService,
            IErrorTracker errorTracker,
            IAssemblyUtil assemblyUtil,
            IZipFactory zipFactory) : base(config, psConnection, reportingApiService, errorTracker, assemblyUtil, zipFactory)
        {
            log = LogManager.GetLogger(typeof(PrinterHistoryProcessor));
        }

        public void Process(List<GathererPrinter> printers)
        {
            // Checked before any printer-service or reporting API call, so a disabled setting
            // sends nothing.
            if (!config.IsPersonalizedAnalyticsEnabled)
            {
                log.Info("Not processing printer history, analytics disabled by user preference");
                return;
            }

            log.Info("Starting to process printer history");

            // Must be set before the watermark request and uploads, which both read
            // printerServiceVersion.
            printerServiceVersion = psConnection.GetPrinterServiceVersion();
            Dictionary<Tuple<String, String>, String> watermarks;

            try
            {
                watermarks = GetPrinterHistoryWatermarks(printers);
            }
            catch (AggregateException ae)
            {
                // Non-ReportingApiException inner exceptions are rethrown by Handle and leave
                // Process.
                ae.Handle(e =>
                {
                    if (!(e is ReportingApiException))
                    {
                        return false;
                    }

                    log.Error("Could not fetch printer history watermarks", e);
                    errorTracker.Track(e);
                    return true;
                });

                // Without watermarks, no printer is processed.
                return;
            }
            catch (ReportingApiException e)
            {
                log.Error("Could not fetch printer history watermarks", e);
                errorTracker.Track(e);
                return;
            }

            // Association is skipped when AccountId is null or empty. When it is attempted and
            // fails, the run stops before processing printers.
            if (!string.IsNullOrEmpty(config.AccountId))
            {
                try
                {
                    reportingApiService.AssociatePrintersWithAccount(config.AccountId, printers).Wait();
                }
                catch (AggregateException ae)
                {
                    ae.Handle(e =>
                    {
                        if (!(e is ReportingApiException))
                        {
                            return false;
                        }

                        log.Error("Could not associate printers with account", e);
                        errorTracker.Track(e);
                        return true;
                    });
                    return;
                }
                catch (ReportingApiException e)
                {
                    log.Error("Could not associate printers with account", e);
                    errorTracker.Track(e);
                    return;
                }
            }

            ProcessPrinters(printers, watermarks);
        }

        protected override void ProcessPrinter(GathererPrinter printer, string watermark)
        {
            log.Info($"Processing printer {printer.Id}");
            try
            {
                var printerHistory = psConnection.GetPrinterHistory(printer.Id, watermark, int.MaxValue);
                var printerHistoryAnonymized = AnonymizePrinterHistory(printerHistory);
                var zipData = CreatePrinterHistoryArchive(printerHistoryAnonymized);
                // A null, empty or whitespace watermark, for example "   ", marks the upload as
                // full history rather than incremental.
                var isFullHistory = string.IsNullOrWhiteSpace(watermark);

                UploadHistoryFile(printer, zipData, isFullHistory);
            }
            catch (AggregateException ae)
            {
                // As in Process, only ReportingApiException inner exceptions are absorbed; others
                // escape after the finally logs.
                ae.Handle(e =>
                {
                    if (!(e is ReportingApiException))
                    {
                        return false;
                    }

                    log.Error("Could not upload printer history", e);
                    errorTracker.Track(e);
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
                // Other exceptions are tracked but not logged.
                errorTracker.Track(e);
            }
            finally
            {
                log.Info($"Done processing printer {printer.Id}");
            }
        }

        /// <summary>
        /// ToArray runs after the inner using has disposed the zip file, so anything written on
        /// disposal is included in the returned bytes.
        /// </summary>
        protected byte[] CreatePrinterHistoryArchive(GathererPrinterHistory printerHistory)
        {
            using (var zipStream = new MemoryStream())
            {
                using (var zipFile = zipFactory.Open(zipStream))
                {
                    zipFile.CreateFileToZip("history.json", SerializePrinterHistory(printerHistory));
                }

                return zipStream.ToArray();
            }
        }

        private static string SerializePrinterHistory(GathererPrinterHistory printerHistory)
        {
            return Gatherer.Util.Json.serializeObject(printerHistory);
        }

        /// <summary>
        /// Jobs are rebuilt one by one and the metadata is copied into a new dictionary, so the
        /// input object itself is not modified. Owner and Name are hashed; a null and an empty
        /// value both hash the empty string, so they produce the same output. Jobs or
        /// PrinterHistoryMetadata being null would throw here.
        /// </summary>
        public override GathererPrinterHistory AnonymizePrinterHistory(GathererPrinterHistory printerHistory)
        {
            return new GathererPrinterHistory
            {
                Watermark = printerHistory.Watermark,
                Jobs = printerHistory.Jobs.ConvertAll(job => new GathererPrinterHistoryJob
                {
                    Id = job.Id,
                    MivovexId = job.MivovexId,
                    CompletionStatus = job.CompletionStatus,
                    DurationActual = job.DurationActual,
                    DurationEstimated = job.DurationEstimated,
                    EndTime = job.EndTime,
                    StartTime = job.StartTime,
                    Materials = job.Materials,
                    Properties = job.Properties,
                    Owner = CalculateSha1(Encoding.UTF8.GetBytes(string.IsNullOrEmpty(job.Owner) ? "" : job.Owner)),
                    Name = CalculateSha1(Encoding.UTF8.GetBytes(string.IsNullOrEmpty(job.Name) ? "" : job.Name)),
                }),
                Canisters = printerHistory.Canisters,
                PrinterHistoryMetadata = printerHistory.PrinterHistoryMetadata.ToDictionary(p => p.Key, p => p.Value),
            };
        }

        /// <summary>
        /// Calculates the SHA1 checksum over the given bytes
        /// </summary>
        /// <param name="data"></param>
        /// <returns>Base64 string representation without padding</returns>
        private static string CalculateSha1(byte[] data)
        {
            // Uses the BouncyCastle SHA-1 digest: feed the bytes, then DoFinal writes the 20-byte
            // hash into checksum.
            var d = new Sha1Digest();
            d.BlockUpdate(data, 0, data.Length);
            var checksum = new byte[d.GetDigestSize()];
            d.DoFinal(checksum, 0);

            // 20 bytes encode to 28 Base64 characters ending in one '=', so the trimmed result is
            // 27 characters.
            return Convert.ToBase64String(checksum).TrimEnd('=');
        }

        /// <summary>
        /// Unlike the log watermark request, no account id is passed. Wait turns a task failure
        /// into AggregateException for Process.
        /// </summary>
        protected override Dictionary<Tuple<String, String>, String> GetPrinterHistoryWatermarks(List<GathererPrinter> printers)
        {
            var asyncResult = reportingApiService.GetPrinterHistoryWatermarks(new GetPrinterWatermarksRequest
            {
                Printers = printers,
                DataServiceVersion = dataServiceVersion,
                PrinterServiceVersion = printerServiceVersion,
            });
            asyncResult.Wait();
            return asyncResult.Result;
        }

        protected override void UploadHistoryFile(GathererPrinter printer, byte[] zipData, bool isFullHistory)
        {
            // The zip bytes are sent directly as Data, not as a file path; Wait blocks until the
            // upload finishes.
            reportingApiService.UploadHistoryFile(new UploadHistoryFileRequest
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
                IsFullHistory = isFullHistory
            }).Wait();
        }
    }
}
