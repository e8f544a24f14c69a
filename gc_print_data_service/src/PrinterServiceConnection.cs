/*
 * Maps the answers of an in-process LocalProtobufClient, already connected by its caller, onto the
 * gatherer's models. Each public request runs only the client call through Request, so an
 * exception from that call reaches the caller as a GathererPrinterServiceException naming the
 * step, while the mapping that follows runs outside it. Unix-second timestamps go through
 * ToDateTime and protobuf property lists through ToDictionary; both are static, and the only
 * instance state is the client, which Dispose tears down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gatherer.Model;
using GathererRefactor.Models;
using PrinterService.Protobuf;
using PrinterServiceAPI;

namespace Gatherer
{
    /// <summary>
    /// The gatherer's requests, answered by the in-process printer service and mapped to the
    /// gatherer's models. A failed request is raised as a GathererPrinterServiceException.
    /// </summary>
    public class PrinterServiceConnection : IPrinterServiceConnection
    {
        private readonly LocalProtobufClient _client;

        /// <summary>
        /// PrinterServiceClient.Connect passes a client it has already connected; from then on this
        /// connection owns it and tears it down in Dispose.
        /// </summary>
        public PrinterServiceConnection(LocalProtobufClient client)
        {
            _client = client;
        }

        public List<GathererPrinter> GetPrinters()
        {
            // A printer without printer_info gets a null serial, vendor, model and version, and
            // one without properties gets an empty dictionary, through the null-conditional reads
            // and ToDictionary's null handling.
            return Request("get printers", () => _client.GetPrinters()).ConvertAll(p => new GathererPrinter
            {
                Id = p.id,
                Name = p.name,
                IpAddress = p.ip_address,
                SerialNumber = p.printer_info?.serial_number,
                Vendor = p.printer_info?.vendor,
                Model = p.printer_info?.model,
                PrinterVersion = p.printer_info?.printer_version,
                Properties = ToDictionary(p.properties?.property_map)
            });
        }

        public string GetJobLog(string printerId)
        {
            return Request("get the job log", () => _client.GetJobLog(printerId));
        }

        /// <summary>
        /// The client takes the job count before the watermark, the reverse of this signature; the
        /// default int.MaxValue sets no limit from this side.
        /// </summary>
        public GathererPrinterHistory GetPrinterHistory(string printerId, string watermark, int maxJobCount = int.MaxValue)
        {
            var history = Request("get the printer history", () => _client.GetPrinterHistory(printerId, maxJobCount, watermark));
            // Jobs, materials, canisters and canister values map one to one. The protobuf
            // is_support arrives as text, so "true" or "False" becomes a bool through
            // bool.TryParse, which ignores case, while null or any other text gives null.
            return new GathererPrinterHistory
            {
                Watermark = history.watermark,
                Jobs = history.jobs.ConvertAll(j => new GathererPrinterHistoryJob
                {
                    Id = j.id,
                    MivovexId = j.mivovex_id,
                    Name = j.name,
                    Owner = j.owner,
                    CompletionStatus = j.completion_status,
                    StartTime = ToDateTime(j.start_time),
                    EndTime = ToDateTime(j.end_time),
                    DurationActual = j.actual_duration,
                    DurationEstimated = j.estimated_duration,
                    Materials = j.material_usage.ConvertAll(m => new GathererPrinterHistoryMaterial
                    {
                        Name = m.name,
                        DisplayName = m.display_name,
                        UsageActual = m.actual_amount,
                        UsageEstimated = m.estimated_amount,
                        Unit = m.unit,
                        IsSupport = m.is_support
                    }),
                    Properties = ToDictionary(j.properties)
                }),
                Canisters = history.canisters.ConvertAll(c => new GathererPrinterHistoryCanister
                {
                    Serial = c.serial,
                    BatchNumber = c.batch_number,
                    Name = c.name,
                    IsSupport = bool.TryParse(c.is_support, out var isSupport) ? isSupport : (bool?)null,
                    CanisterValues = c.canister_values.ConvertAll(v => new GathererPrinterHistoryCanisterValue
                    {
                        Timestamp = ToDateTime(v.timestamp),
                        EventName = v.event_name,
                        Value = v.value,
                        Unit = v.unit
                    })
                }),
                PrinterHistoryMetadata = ToDictionary(history.printerHistoryMetadata)
            };
        }

        /// <summary>
        /// The printer writes its status into a new temporary file, which the caller deletes.
        /// </summary>
        public string GetPrinterStatusFile(string printerId)
        {
            // Each call gets a new GUID-named .xml path under the temp folder, so repeated or
            // concurrent requests never share a file; the method returns whatever string the
            // client gives back.
            var statusFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            return Request("get the status file", () => _client.GetStatusFile(printerId, statusFile));
        }

        public GathererSanitizedLogsResponse GetSanitizedLogs(string printerId, string watermark)
        {
            return ToLogs(Request("get sanitized logs", () => _client.GetSanitizedLogs(printerId, watermark)));
        }

        public GathererSanitizedLogsResponse GetSanitizedLogs(string printerId, string watermark, PrinterServiceModels.RequestType requestType)
        {
            return ToLogs(Request("get sanitized logs", () => _client.GetSanitizedLogs(printerId, watermark, requestType)));
        }

        public string GetPrinterServiceVersion()
        {
            return Request("get the printer service version", () => _client.GetVersion());
        }

        public void Dispose()
        {
            _client.Teardown();
        }

        /// <summary>
        /// The step text completes the message, so "get the job log" gives "Printer service failed
        /// to get the job log", and the original exception is kept as the inner exception.
        /// </summary>
        private static T Request<T>(string what, Func<T> request)
        {
            try
            {
                return request();
            }
            catch (Exception e)
            {
                throw new GathererPrinterServiceException($"Printer service failed to {what}", e);
            }
        }

        /// <summary>
        /// Both GetSanitizedLogs overloads use this; each log's three timestamps go through
        /// ToDateTime, so unset ones are null.
        /// </summary>
        private static GathererSanitizedLogsResponse ToLogs(SanitizedLogsResponse response)
        {
            return new GathererSanitizedLogsResponse
            {
                Watermark = response.watermark,
                Logs = response.logs.ConvertAll(l => new GathererSanitizedLog
                {
                    Type = l.type,
                    FileName = l.filename,
                    RangeStart = ToDateTime(l.range_start),
                    RangeEnd = ToDateTime(l.range_end),
                    CollectedAt = ToDateTime(l.collected_at)
                })
            };
        }

        /// <summary>
        /// The protocol carries Unix seconds; 0 means not set.
        /// </summary>
        private static DateTime? ToDateTime(ulong unixSeconds)
        {
            // For example, 0 gives null and 86400 gives a UTC DateTime one day after the Unix
            // epoch. Values too large for FromUnixTimeSeconds throw ArgumentOutOfRangeException,
            // and because this runs in the mapping, outside Request, that exception is not
            // wrapped.
            return unixSeconds == 0 ? (DateTime?)null : DateTimeOffset.FromUnixTimeSeconds((long)unixSeconds).UtcDateTime;
        }

        private static Dictionary<string, string> ToDictionary(IEnumerable<Property> properties)
        {
            // A null list gives an empty dictionary, and repeated keys keep the first value, so
            // a=1 followed by a=2 yields a=1; grouping first keeps ToDictionary from throwing on
            // duplicate keys.
            return (properties ?? Enumerable.Empty<Property>()).GroupBy(p => p.key).ToDictionary(g => g.Key, g => g.First().value);
        }
    }
}
