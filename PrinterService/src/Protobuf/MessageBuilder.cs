/*
 * Maps the service's printer, job, status, material and history objects onto protobuf message
 * types, and wraps plain values such as ids, filenames and flags into request and response
 * messages. Most public builders just fill fields. The larger conversions are made from private
 * helpers that turn null input collections into empty lists, so callers get empty repeated fields
 * instead of exceptions. BuildGetPrintersList runs each printer conversion on the thread pool
 * under a time limit, leaves out null and denied printers, and logs failures without stopping.
 * BuildErrorResponse(Exception) walks an exception chain to pick a user-facing code and to join
 * all messages into one text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using PrinterService.Exceptions;

namespace PrinterService.Protobuf
{
    /// <summary>
    /// Each instance holds only a logger and a conversion timeout, both set in the constructor and
    /// never changed afterwards, so methods share no other state between calls.
    /// </summary>
    public class MessageBuilder
    {
        /// <summary>
        /// Default number of seconds BuildGetPrintersList waits for one printer's conversion before
        /// it gives up on that printer.
        /// </summary>
        private const double GET_PRINTERS_PRINTER_CONSTRUCTION_TIMEOUT_SECONDS = 5.0;

        private readonly ILogger _logger;

        /// <summary>
        /// Per-printer wait in seconds used by BuildGetPrintersList; it is passed to
        /// TimeSpan.FromSeconds, so fractions such as 0.5 are allowed.
        /// </summary>
        private readonly double _printerConstructionTimeoutSec;

        /// <summary>
        /// Chains to the main constructor with a null logger, so the class-named NLog logger and
        /// the 5-second default timeout are used.
        /// </summary>
        public MessageBuilder() : this(null)
        {
        }

        public MessageBuilder(ILogger logger = null,
            double printerConstructionTimeoutSec = GET_PRINTERS_PRINTER_CONSTRUCTION_TIMEOUT_SECONDS)
        {
            _printerConstructionTimeoutSec = printerConstructionTimeoutSec;
            // With no logger given, one is taken from NLog and named after the full type name of
            // this class.
            _logger = logger ?? LogManager.GetLogger(typeof(MessageBuilder).FullName);
        }

        public GetPrintersRequest BuildGetPrintersRequest() => new GetPrintersRequest {};

        // Convert list of IPrinter objects into list of Printer protobuf objects
        public List<Printer> BuildGetPrintersList(
            IEnumerable<IPrinter> printers,
            uint printerQueueHistoryLimit,
            IEnumerable<DeniedPrinter> deniedPrinters,
            CancellationToken token)
        {
            // Printers that are skipped, time out or throw are simply left out, so the result can
            // be shorter than the input and may be empty.
            var printersList = new List<Printer>();
            // The denied sequence is materialised once here, because it is scanned again for every
            // printer; a null sequence means nothing is denied.
            List<DeniedPrinter> deniedPrintersList = deniedPrinters?.ToList() ?? null;

            foreach (var printer in printers)
            {
                // A printer is skipped when its UniqueId matches the id of any denied entry,
                // ignoring case, for example "ABC1" and "abc1".
                if (printer == null 
                    || (!(deniedPrintersList is null) && deniedPrintersList.Any(dp => IsDeniedPrinter(dp, printer)))) continue;
                try
                {
                    // The token only affects whether the queued task starts; if it is already
                    // cancelled, Wait throws, and the catch below logs it like any other failure.
                    var protoPrinterBuildTask = Task.Run(() => BuildProtobufPrinter(printer, printerQueueHistoryLimit), token);
                    // Wait blocks the calling thread for at most the configured seconds. A task
                    // that has not finished in time is not awaited again and its printer is left
                    // out.
                    if (protoPrinterBuildTask.Wait(TimeSpan.FromSeconds(_printerConstructionTimeoutSec)))
                    {
                        printersList.Add(protoPrinterBuildTask.Result);
                    }
                    else
                    {
                        // The thread pool counts are appended to the message so the log shows how
                        // busy the pool was when the timeout hit.
                        throw new TimeoutException("Constructing protobuf printer timed out after " +
                                                   _printerConstructionTimeoutSec + " seconds " +
                                                   GetThreadCounts());
                    }
                }
                catch (Exception e)
                {
                    // Any failure, including the timeout thrown just above, is logged with the
                    // printer's id, IP and name, and the loop goes on to the next printer.
                    _logger.Error(e, $"Failed to construct protobuf message for printer ( id: \"{printer.UniqueId}\", IP: \"{printer.IpAddress}\", name: \"{printer.Name}\"): ");
                }
            }

            return printersList;
        }

        /// <summary>
        /// Matching uses only the denied entry's id against the printer's UniqueId, compared
        /// invariantly and without regard to case; the denied id must not be null.
        /// </summary>
        private static bool IsDeniedPrinter(DeniedPrinter deniedPrinter, IPrinter printer)
        {
            return deniedPrinter.id.Equals(printer.UniqueId, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Reports the minimum and currently available worker thread counts. For example, a minimum
        /// of 8 and 32759 available gives "(threads=8+32759)". Completion-port counts are ignored.
        /// </summary>
        private static string GetThreadCounts()
        {
            ThreadPool.GetMinThreads(out var minWorkerThreads, out _);
            ThreadPool.GetAvailableThreads(out var availWorkerThreads, out _);
            return $"(threads={minWorkerThreads}+{availWorkerThreads})";
        }

        public AddPrinterRequest BuildAddPrinterRequest(string ipAddress) => new AddPrinterRequest
        {
            printer_ip_address = ipAddress
        };

        /// <summary>
        /// Converts the printer on the calling thread, without the time limit used by
        /// BuildGetPrintersList, and with a queue history limit of 0.
        /// </summary>
        public AddPrinterResponse BuildAddPrinterResponse(IPrinter printer) =>
            new AddPrinterResponse
            {
                printer = BuildProtobufPrinter(printer)
            };

        public PrinterStatusRequest BuildGetPrinterStatusRequest(string printerId) =>
            new PrinterStatusRequest
            {
                printer_id = printerId
            };

        public JobLogRequest BuildJobLogRequest(string printerId) =>
            new JobLogRequest
            {
                printer_id = printerId
            };

        public JobLogResponse BuildJobLogResponse(string filename) => new JobLogResponse {filename = filename};
        public JobHistoryFileResponse BuildJobHistoryFileResponse(string filename) => new JobHistoryFileResponse {filename = filename};

        public SupportFilesResponse BuildSupportFilesResponse(string filename) => new SupportFilesResponse
            {filename = filename};

        public CameraImageRequest BuildCameraImageRequest(string printerId) =>
            new CameraImageRequest
            {
                printer_id = printerId
            };

        public MultiCameraImageRequest BuildMultiCameraImageRequest(string printerId) =>
            new MultiCameraImageRequest
            {
                printer_id = printerId
            };

        public CameraImageResponse BuildCameraImageResponse(string filepath) =>
            new CameraImageResponse
            {
                image_filepath = filepath
            };

        /// <summary>
        /// The array must have at least two entries: index 0 fills the first path and index 1 the
        /// second, and any further entries are ignored.
        /// </summary>
        public MultiCameraImageResponse BuildMultiCameraImageResponse(string[] filepaths) =>
            new MultiCameraImageResponse
            {
                image_filepath1 = filepaths[0],
                image_filepath2 = filepaths[1],
            };

        public GetConfigResponse BuildConfigResponse(string filepath) =>
            new GetConfigResponse
            {
                filename = filepath
            };

        public GetStatusFileResponse BuildGetStatusFileResponse(string filepath) =>
            new GetStatusFileResponse
            {
                filename = filepath
            };

        /// <summary>
        /// When a code is given it is also put in front of the message text. For example, the code
        /// "TIMEOUT" and the message "no reply" give "TIMEOUT: no reply". A null or blank code
        /// leaves the message unchanged and is stored as passed.
        /// </summary>
        public ErrorResponse BuildErrorResponse(string errorMessage,
                                                string userMessageCode = null) =>
            new ErrorResponse
            {
                error_message = string.IsNullOrWhiteSpace(userMessageCode) ? errorMessage : userMessageCode + ": " + errorMessage,
                user_message_code = userMessageCode
            };

        /// <summary>
        /// The code comes from the first recognised exception along the chain, and the message text
        /// joins every message in the chain, including the inner exceptions of aggregates.
        /// </summary>
        public ErrorResponse BuildErrorResponse(Exception e)
        {
            var userMessageCode = GetUserMessageErrorCode(e);
            return BuildErrorResponse(GetAllMessages(e), userMessageCode);
        }

        /// <summary>
        /// Walks outward to inward along InnerException and returns the code for the first
        /// recognised exception. It returns null when nothing matches or the chain ends.
        /// </summary>
        private string GetUserMessageErrorCode(Exception e)
        {
            while (e != null)
            {
                if (e is AggregateException ae)
                {
                    // Each inner exception is classified on its own, and duplicate results are
                    // merged. For example, two timeouts give ["TIMEOUT"], which is returned. A
                    // timeout next to an unknown error gives ["TIMEOUT", null], which has two
                    // entries, so the walk stops and returns null without looking at the
                    // aggregate's own InnerException.
                    var userMessageCodes = ae.InnerExceptions.Select(GetUserMessageErrorCode).Distinct().ToList();
                    if (userMessageCodes.Count != 1 || userMessageCodes.First() == null)
                        break;
                    return userMessageCodes.First();
                }

                if (e is SocketException socketException)
                {
                    // A socket error counts as unreachable when its ErrorCode is in the
                    // IP_NOT_FOUND_ERROR_CODES set, and as a refused port when it equals
                    // WSAECONNREFUSED. Any other socket error falls through to its inner
                    // exception.
                    if (SocketErrorCodes.IP_NOT_FOUND_ERROR_CODES.Contains(socketException.ErrorCode))
                        return "IP_NOT_REACHABLE";
                    if (socketException.ErrorCode == SocketErrorCodes.WSAECONNREFUSED)
                        return "PORT_NOT_RESPONDING";
                }

                if (e is TimeoutException)
                {
                    return "TIMEOUT";
                }

                // Moving to the inner exception means an outer wrapper with no known code does not
                // hide a recognised cause nested below it.
                e = e.InnerException;
            }

            return null;
        }

        /// <summary>
        /// Joins an exception's messages from outer to inner with ": ". For example, "load failed"
        /// wrapping "socket closed" gives "load failed: socket closed". The argument must not be
        /// null.
        /// </summary>
        private static string GetAllMessages(Exception exp)
        {
            var message = string.Empty;
            while (true)
            {
                // A null or blank Message is replaced by the full ToString() text of the
                // exception, so no level adds an empty segment.
                message += string.IsNullOrWhiteSpace(exp.Message) ? exp.ToString() : exp.Message;
                if (exp is AggregateException aggregateExp)
                {
                    // An aggregate ends the walk: each inner exception is flattened recursively
                    // and placed in brackets joined by "; ". For example, "batch" holding "a" and
                    // "b" gives "batch: [ a; b ]".
                    var innerMessages = aggregateExp.InnerExceptions.Select(GetAllMessages);
                    return message + ": [ " + string.Join("; ", innerMessages) + " ]";
                }

                if (exp.InnerException == null)
                    return message;
                message += ": ";
                exp = exp.InnerException;
            }
        }

        public ProtocolVersionRequest BuildProtocolVersionRequest() => new ProtocolVersionRequest();

        public ProtocolVersionResponse BuildProtocolVersionResponse(string version) => new ProtocolVersionResponse
        {
            protocol_version = version
        };

        public SubmitPrintJobRequest BuildSubmitPrintJobRequest(string printerId, string filename) =>
            new SubmitPrintJobRequest
            {
                printer_id = printerId,
                filename = filename
            };

        public SubmitPrintJobResponse BuildSubmitPrintJobResponse(PrintJob job) => new SubmitPrintJobResponse
        {
            print_job = job
        };

        public ReorderPrinterQueueRequest BuildReorderPrinterQueueRequest(
            string printerId, string jobId, int oldPos, int newPos) => new ReorderPrinterQueueRequest
        {
            printer_id = printerId,
            job_id = jobId,
            old_position = oldPos,
            new_position = newPos
        };

        public ReorderPrinterQueueResponse BuildReorderPrinterQueueResponse(
            string printerId,
            PrinterQueue printerQueue) => new ReorderPrinterQueueResponse
        {
            printer_id = printerId,
            resulting_queue = printerQueue
        };

        public DeleteQueuedJobRequest BuildDeleteQueuedJobRequest(string printerId, string jobId) =>
            new DeleteQueuedJobRequest
            {
                printer_id = printerId,
                job_id = jobId
            };

        public DeleteQueuedJobResponse BuildDeleteQueuedJobResponse(string printerId, PrinterQueue printerQueue) =>
            new DeleteQueuedJobResponse
            {
                printer_id = printerId,
                resulting_queue = printerQueue
            };

        public AuthenticatePrinterRequest BuildAuthenticatePrinterRequest(string printerId) =>
            new AuthenticatePrinterRequest
            {
                printer_id = printerId
            };

        public AuthenticatePrinterResponse BuildAuthenticatePrinterResponse(bool result) =>
            new AuthenticatePrinterResponse
            {
                result = result
            };

        public CheckIfLocallyConnectedResponse BuildCheckIfLocallyConnectedResponse(bool result) =>
            new CheckIfLocallyConnectedResponse
            {
                result = result
            };

        public PrinterStatusResponse BuildPrinterStatusResponse(PrinterService.PrinterStatus printerStatus) =>
            new PrinterStatusResponse
            {
                printer_status = BuildProtobufPrinterStatus(printerStatus)
            };

        public ThreadsResponse BuildDumpThreadsResponse(string threadStackTraces) =>
            new ThreadsResponse
            {
                threads = threadStackTraces
            };

        public MetricsResponse BuildMetricsResponse(string metricsData) => 
            new MetricsResponse
            {
                metrics_data = metricsData
            };

        public HealthCheckResponse BuildHealthCheckResponse(string healthcheckData) => 
            new HealthCheckResponse
            {
                healthcheck_data = healthcheckData
            };

        /// <summary>
        /// Converts in the opposite direction, protobuf to service object, and copies only the job
        /// id, owner and filename. A null job gives null.
        /// </summary>
        public PrinterService.PrintJob BuildPrinterServicePrintJob(Protobuf.PrintJob job)
        {
            if (job == null) return null;
            return new PrinterService.PrintJob
            {
                JobId    = job.job_id,
                Owner    = job.owner,
                Filename = job.filename
            };
        }

        /// <summary>
        /// The firmware, license and setup-code responses all carry the same status conversion; the
        /// status passed must not be null.
        /// </summary>
        public SendFirmwareFileResponse BuildSendFirmwareFileResponse(PrinterService.PrinterStatus printerStatus) =>
            new SendFirmwareFileResponse
            {
                printer_status = BuildProtobufPrinterStatus(printerStatus)
            };

        public SendLicenseFileResponse BuildSendLicenseFileResponse(PrinterService.PrinterStatus printerStatus) =>
            new SendLicenseFileResponse
            {
                printer_status = BuildProtobufPrinterStatus(printerStatus)
            };

        public SendSetupCodeResponse BuildSendSetupCodeResponse(PrinterService.PrinterStatus printerStatus) =>
            new SendSetupCodeResponse
            {
                printer_status = BuildProtobufPrinterStatus(printerStatus)
            };

        /// <summary>
        /// Returns an empty list for null info. Otherwise it gives one entry per loaded material,
        /// in the source order, with each material's detail groups copied as namespaced key/value
        /// property lists.
        /// </summary>
        private List<PrintMaterial> BuildProtobufMaterialInfo(MaterialInfo materialInfo)
        {
            var printMaterials = new List<PrintMaterial>();
            if (materialInfo == null)
            {
                return printMaterials;
            }

            foreach (var loadedMat in materialInfo.LoadedMaterials)
            {
                // The dimension mapping has only two outcomes: VOLUME stays VOLUME, and every
                // other source dimension becomes WEIGHT. The color is null when the source color
                // is null.
                var printMaterial = new PrintMaterial
                {
                    bay = loadedMat.Bay,
                    name = loadedMat.Name,
                    display_name = loadedMat.DisplayName,
                    dimension = (loadedMat.Dimension == MaterialDimensionType.VOLUME ? MaterialDimension.VOLUME : MaterialDimension.WEIGHT),
                    display_unit = loadedMat.DisplayUnit,
                    remaining_amount = loadedMat.RemainingAmount,
                    original_amount = loadedMat.OriginalAmount,
                    is_running_out = loadedMat.IsRunningOut,
                    color = BuildMaterialColor(loadedMat.Color),
                    active = loadedMat.Active,
                    is_support = loadedMat.IsSupport,
                };

                // Each detail group becomes its own MaterialDetails entry. Its properties are
                // copied as plain key/value pairs before the namespace is set, and the group is
                // then attached to the material.
                foreach (var details in loadedMat.Details)
                {
                    var printMaterialDetails = new MaterialDetails();
                    foreach (var property in details.Properties)
                    {
                        var protobufProperty = new Property
                        {
                            key   = property.Key,
                            value = property.Value,
                        };
                        printMaterialDetails.properties.Add(protobufProperty);
                    }

                    printMaterialDetails.details_namespace = details.Namespace;

                    printMaterial.material_details.Add(printMaterialDetails);
                }

                printMaterials.Add(printMaterial);
            }

            return printMaterials;
        }

        /// <summary>
        /// A null color gives null, so the color field stays unset instead of holding zero
        /// components.
        /// </summary>
        private MaterialColor BuildMaterialColor(PrinterService.MaterialColor materialColor)
        {
            if (materialColor == null)
            {
                return null;
            }

            return new MaterialColor
            {
                red   = materialColor.Red,
                green = materialColor.Green,
                blue  = materialColor.Blue,
                alpha = materialColor.Alpha
            };
        }

        /// <summary>
        /// A null info object gives an empty list. The same VOLUME-or-WEIGHT dimension rule as for
        /// loaded materials applies to each job material.
        /// </summary>
        private List<JobMaterial> BuildProtobufJobMaterialInfo(JobMaterialInfo jobMatInfo)
        {
            var protobufJobMats = new List<JobMaterial>();
            if (jobMatInfo == null)
            {
                return protobufJobMats;
            }

            foreach (var jobMat in jobMatInfo.JobMaterials)
            {
                var protobufJobMat = new JobMaterial
                {
                    name = jobMat.Name,
                    display_name = jobMat.DisplayName,
                    dimension = (jobMat.Dimension == MaterialDimensionType.VOLUME ? MaterialDimension.VOLUME : MaterialDimension.WEIGHT),
                    display_unit = jobMat.DisplayUnit,
                    estimated_amount = jobMat.EstimatedAmount,
                    consumed_amount = jobMat.ConsumedAmount,
                    remaining_amount = jobMat.RemainingAmount,
                    color = BuildMaterialColor(jobMat.Color),
                    is_support = jobMat.IsSupport
                };
                protobufJobMats.Add(protobufJobMat);
            }

            return protobufJobMats;
        }

        /// <summary>
        /// Scalar fields are copied directly. The end time comes from CalculateEndTime(), and the
        /// print result is the status's text, or null when there is no status. A null job gives
        /// null.
        /// </summary>
        public Protobuf.PrintJob BuildProtobufPrintJob(PrinterService.PrintJob job)
        {
            if (job == null) return null;

            var protoJob = new Protobuf.PrintJob
            {
                job_id                 = job.JobId,
                owner                  = job.Owner,
                filename               = job.Filename,
                submit_time = job.SubmitTime,
                start_time = job.StartTime,
                end_time               = job.CalculateEndTime(),
                elapsed_build_time     = job.ElapsedBuildTimeInMins,
                estimated_build_time   = job.EstimatedBuildTimeInMins,
                progress               = job.Progress,
                print_result           = job.PrintResultStatus?.ToString(),
                generated_unique_id    = job.GeneratedUniqueId,
                last_slice_num         = job.CurrentSliceNumber,
                total_num_slices       = job.TotalNumberOfSlices,
                is_archived            = job.IsArchived
            };

            // Every helper called here returns an empty collection for a null input, so a job with
            // no capabilities, materials, warnings, statuses, options or custom properties gets
            // empty repeated fields.
            protoJob.job_capabilities.AddRange(BuildJobCapabilities(job.JobCapabilities));
            protoJob.job_material_info.AddRange(BuildProtobufJobMaterialInfo(job.JobMaterialInfo));
            // The same warnings fill two fields, in the same order: a list of bare messages, and a
            // detailed list that also carries each warning's arguments.
            protoJob.job_warnings.AddRange(BuildProtobufWarningsList(job.Warnings));
            protoJob.job_detailed_warnings.AddRange(BuildProtobufWarningsDetailsList(job.Warnings));
            protoJob.job_statuses.AddRange(BuildProtobufJobStatuses(job.JobStatuses));
            protoJob.printer_specific_options.AddRange(BuildProtobufPrinterSpecificOptions(job.PrinterSpecificOptions));
            protoJob.custom_displayable_properties.AddRange(BuildProtobufProperties(job.CustomDisplayableProperties));

            // Material estimates are optional. Each one is appended in list order with its bay,
            // presence and depletion flags, and its amounts before and after the job.
            if (job.JobMaterialEstimateInfo != null)
            {
                job.JobMaterialEstimateInfo.MaterialEstimates.ForEach((materialEstimate) =>
                {
                    var jobMaterialEstimate = new JobMaterialEstimate
                    {
                        name                          = materialEstimate.Name,
                        display_name                  = materialEstimate.DisplayName,
                        dimension                     = (materialEstimate.Dimension == MaterialDimensionType.VOLUME ? MaterialDimension.VOLUME : MaterialDimension.WEIGHT),
                        color                         = BuildMaterialColor(materialEstimate.Color),
                        bay                           = materialEstimate.Bay,
                        material_will_deplete         = materialEstimate.WillMaterialDeplete,
                        material_present              = materialEstimate.MaterialPresent,
                        original_amount               = materialEstimate.OriginalAmount,
                        current_amount                = materialEstimate.CurrentAmount,
                        display_unit                  = materialEstimate.DisplayUnit,
                        remaining_amount_after_completion = materialEstimate.RemainingAfterCompletionAmount
                    };

                    protoJob.job_material_estimate_info.Add(jobMaterialEstimate);
                });
            }

            return protoJob;
        }

        /// <summary>
        /// Capability names are the enum member names unchanged, unlike printer capabilities, which
        /// are turned into lower snake case. The Select runs lazily when the caller's AddRange
        /// enumerates it.
        /// </summary>
        private IEnumerable<Capability> BuildJobCapabilities(ReadOnlyDictionary<JobCapability, bool> jobCapabilities)
        {
            if (jobCapabilities == null)
                return new List<Capability>();
            return jobCapabilities.Select(capabilityEntry => new Capability {name = capabilityEntry.Key.ToString(), enabled = capabilityEntry.Value});
        }

        /// <summary>
        /// Gives one DetailedWarning per warning, in order. A null list gives an empty result, and
        /// warnings with null arguments get an empty argument list.
        /// </summary>
        public List<DetailedWarning> BuildProtobufWarningsDetailsList(
            List<Warning> psWarnings)
        {
            var warningsList = new List<DetailedWarning>();
            if (psWarnings == null)
            {
                return warningsList;
            }

            foreach (var w in psWarnings)
            {
                DetailedWarning detailedW = new DetailedWarning
                {
                    message = w.Message
                };
                if (w.Arguments != null)
                {
                    detailedW.arguments.AddRange(w.Arguments);
                }
                warningsList.Add(detailedW);
            }

            return warningsList;
        }

        /// <summary>
        /// Keeps only each warning's message, in order. A null list gives an empty result.
        /// </summary>
        public List<string> BuildProtobufWarningsList(
            List<Warning> psWarnings)
        {
            var warningsList = new List<string>();
            if (psWarnings == null)
            {
                return warningsList;
            }

            foreach (var w in psWarnings)
            {
                warningsList.Add(w.Message);
            }

            return warningsList;
        }

        /// <summary>
        /// A null queue gives an empty PrinterQueue. Otherwise every job returned by the queue is
        /// converted in order through BuildProtobufPrintJob.
        /// </summary>
        public PrinterQueue BuildProtobufPrinterQueue(IPrinterQueue queue, bool archivedQueue = false, uint maxJobCount = 0)
        {
            PrinterQueue printerQueue = new PrinterQueue();
            if (queue != null)
            {
                // For archived jobs, maxJobCount is passed on to GetArchivedJobs as an int. Live
                // jobs are read through GetJobs with no limit.
                var printJobs = archivedQueue ? queue.GetArchivedJobs((int)maxJobCount) : queue.GetJobs();
                foreach (var job in printJobs)
                {
                    printerQueue.jobs.Add(BuildProtobufPrintJob(job));
                }
            }

            return printerQueue;
        }

        /// <summary>
        /// The status must not be null, because its fields are read directly. The generic state is
        /// sent as the text of its value, and materials and both warning lists are filled by
        /// helpers that tolerate null.
        /// </summary>
        private PrinterStatus BuildProtobufPrinterStatus(PrinterService.PrinterStatus printerStatus)
        {
            var protoPrinterStatus = new PrinterStatus
            {
                state = printerStatus.State,
                current_print_job = BuildProtobufPrintJob(printerStatus.CurrentPrintJob),
                detailed_status = printerStatus.DetailedStatus,
                generic_state = printerStatus.GenericState.ToString(),
                system_time = printerStatus.SystemTime
            };
            protoPrinterStatus.print_materials.AddRange(BuildProtobufMaterialInfo(printerStatus.MaterialInfo));
            protoPrinterStatus.printer_warnings.AddRange(BuildProtobufWarningsList(printerStatus.Warnings));
            protoPrinterStatus.detailed_printer_warnings.AddRange(BuildProtobufWarningsDetailsList(printerStatus.Warnings));

            return protoPrinterStatus;
        }

        /// <summary>
        /// A null result throws SanitizedLogException. When there are no logs, the response is
        /// returned with neither a watermark nor any entries.
        /// </summary>
        public SanitizedLogsResponse BuildGetStructuredLogResponse(ISanitizedLogs result, string prevWatermark) {
            if (result == null) {
                throw new SanitizedLogException("Got empty response");
            }
            var res = new SanitizedLogsResponse();
            if (result.GetLogs().Count > 0) {
                // The watermark is only asked for when at least one log exists, using the caller's
                // previous watermark. Every log then becomes one entry with its path, type, range
                // and collection time.
                res.watermark = result.GetWatermark(prevWatermark);
                result.GetLogs().ForEach((element) => {
                    res.logs.Add(new SanitizedLogFile {
                        filename = element.Path,
                        type = element.Type,
                        range_end = element.RangeEnd,
                        range_start = element.RangeStart,
                        collected_at = element.CollectedAt,
                    });
                });
            }
            return res;
        }

        /// <summary>
        /// Assembles info, configuration, status, live queue, archived history, properties and
        /// capabilities for one printer. The printer's Status() and JobQueue() are called from
        /// here, so their cost is part of each conversion that BuildGetPrintersList limits in time.
        /// </summary>
        private Protobuf.Printer BuildProtobufPrinter(IPrinter printer, uint printerQueueHistoryLimit = 0)
        {
            var protoPrinterInfo = new PrinterInfo
            {
                vendor = printer.Vendor,
                model = printer.Model,
                firmware_version = printer.FirmwareVersion,
                printer_version = printer.Version,
                api_version = printer.ApiVersion,
                material_precision = printer.MaterialPrecision,
                serial_number = printer.SerialNumber,
                technology = printer.Technology
            };
            
            protoPrinterInfo.custom_displayable_properties.AddRange(BuildProtobufProperties(printer.CustomDisplayableProperties));

            var protoPrinterConfig = new PrinterConfiguration
            {
                name = printer.Name,
            };

            // JobQueue() is read twice: once for the live jobs, and once for archived jobs capped
            // by printerQueueHistoryLimit. The name is stored both on the printer and in its
            // configuration.
            Protobuf.Printer protoPrinter = new Protobuf.Printer
            {
                id = printer.UniqueId,
                ip_address = printer.IpAddress,
                name = printer.Name,
                connected = printer.Connected,
                connected_locally = printer.ConnectedLocally,
                reachable = printer.Reachable,
                printer_info = protoPrinterInfo,
                printer_configuration = protoPrinterConfig,
                printer_status = BuildProtobufPrinterStatus(printer.Status()),
                printer_queue = BuildProtobufPrinterQueue(printer.JobQueue()),
                printer_queue_history = BuildProtobufPrinterQueue(printer.JobQueue(), true, printerQueueHistoryLimit),
                properties = BuildProtobufProperties(printer.PrinterProperties),
                authenticated = printer.Authenticated
            };
            protoPrinter.capabilities.AddRange(BuildPrinterCapabilities(printer.Capabilities));

            return protoPrinter;
        }

        /// <summary>
        /// A null dictionary gives an empty list. Each enum name is turned into lower snake case by
        /// putting "_" before every capital letter except the first and then lowering the whole
        /// text.
        /// </summary>
        private IEnumerable<Capability> BuildPrinterCapabilities(ReadOnlyDictionary<PrinterCapability, bool> printerCapabilities)
        {
            if (printerCapabilities == null)
                return new List<Capability>();
            return printerCapabilities.Select(capabilityEntry =>
            {
                var capability = new Capability();
                var capabilityName = capabilityEntry.Key.ToString();
                // For example, "SupportsRemoteStart" becomes "supports_remote_start". A run of
                // capitals splits at each letter, so "ABC" becomes "a_b_c".
                capability.name = string.Concat(capabilityName.Select((x, i) => i > 0 && char.IsUpper(x) ? "_" + x : x.ToString())).ToLower();
                capability.enabled = capabilityEntry.Value;
                return capability;
            });
        }

        /// <summary>
        /// Copies every entry of a System.Data PropertyCollection, a hashtable, so the order of the
        /// entries is not defined. The collection must not be null, and each key is turned into
        /// text with ToString().
        /// </summary>
        private Protobuf.Properties BuildProtobufProperties(PropertyCollection properties)
        {
            var propertiesMap = new Protobuf.Properties();

            IDictionaryEnumerator enumerator = properties.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // A null value becomes an empty string, and any other value becomes its ToString()
                // text.
                var propertyValue = enumerator.Value == null ? string.Empty :
                    enumerator.Value.ToString();

                Property property = new Property
                {
                    key = enumerator.Key.ToString(),
                    value = propertyValue
                };
                propertiesMap.property_map.Add(property);
            }

            return propertiesMap;
        }

        /// <summary>
        /// Copies the key, value, unit and decimal places of each custom property. A null set gives
        /// an empty list, and the order follows the HashSet's enumeration.
        /// </summary>
        private IEnumerable<Property> BuildProtobufProperties(HashSet<CustomDisplayableProperty> customDisplayableProperties)
        {
            if (customDisplayableProperties == null)
                return new List<Property>();
            return customDisplayableProperties.Select(p => new Property {key = p.Key, value = p.Value, unit = p.Unit, decimal_places = p.DecimalPlaces});
        }
        
        /// <summary>
        /// Copies each string pair into a Property with only key and value set. A null dictionary
        /// gives an empty list; this overload is used for the history metadata.
        /// </summary>
        private List<Property> BuildProtobufProperties(Dictionary<string, string> properties)
        {
            return properties?.Select(kvp => new Property {key = kvp.Key, value = kvp.Value}).ToList() ?? new List<Property>(); 
        }

        public RemoveOfflinePrinterResponse BuildRemoveOfflinePrinterResponse(bool printerRemoved) =>
            new RemoveOfflinePrinterResponse
            {
                result = printerRemoved
            };

        public PrinterHistoryResponse BuildPrinterHistoryResponse(IPrinterHistory printerHistory)
        {
            // A null watermark from the history is sent as an empty string, so the field is always
            // set.
            var response = new PrinterHistoryResponse
            {
                history = new PrinterHistory { watermark = printerHistory.GetWatermark() ?? "" }
            };
            // The job list must not be null, while canisters and metadata below are optional and
            // are skipped when null.
            var jobs = printerHistory.GetJobs().ConvertAll(BuildHistoricPrintJob);
            response.history.jobs.AddRange(jobs);

            if (printerHistory.GetCanisters() != null)
            {
                var canisters = printerHistory.GetCanisters().ConvertAll(BuildHistoricCanister);
                response.history.canisters.AddRange(canisters);
            }
            if (printerHistory.GetPrinterHistoryMetadata() != null)
            {
                var printerHistoryMetadata = BuildProtobufProperties(printerHistory.GetPrinterHistoryMetadata());
                response.history.printerHistoryMetadata.AddRange(printerHistoryMetadata);
            }
            return response;
        }

        /// <summary>
        /// Copies the serial, batch and name. Support is stored only when it is known, as the text
        /// of the bool ("True" or "False"). Every canister value becomes an event with its
        /// timestamp, name, value and unit; the value list must not be null.
        /// </summary>
        private HistoricCanister BuildHistoricCanister(HistoricPrintJobCanister canister)
        {  
            var historicCanister =  new HistoricCanister
            {
                serial = canister.Serial, 
                batch_number = canister.BatchNumber,
                name = canister.Name,
            };
            if (canister.IsSupport != null)
            {
                historicCanister.is_support = canister.IsSupport.Value.ToString();
            }
            var canisterEvents = canister.CanisterValues.ConvertAll(
                (HistoricPrintJobCanisterValue v) => new HistoricCanisterValue
                {
                    timestamp = v.Timestamp, 
                    event_name = v.eventName, 
                    value = v.Value,
                    unit = v.Unit,
                }
            );
            historicCanister.canister_values.AddRange(canisterEvents);
            return historicCanister;
        }

        private HistoricPrintJob BuildHistoricPrintJob(PrinterService.HistoricPrintJob job)
        {
            // A blank detailed-history id is stored as null, so whitespace-only ids are not passed
            // on.
            HistoricPrintJob protoJob = new HistoricPrintJob
            {
                id = job.Id,
                queue_id = job.QueueId,
                name = job.Name,
                owner = job.Owner,
                start_time = job.StartTime,
                end_time = job.EndTime,
                actual_duration = job.DurationActual,
                estimated_duration = job.DurationEstimated,
                detailed_history_id = (string.IsNullOrWhiteSpace(job.JobDetailedHistoryId) ? null : job.JobDetailedHistoryId),
                completion_status = job.CompletionStatus,
                mivovex_id = job.MivovexId,
            };

            if (job.Materials != null)
            {
                // Material usage is merged per pair of display name and support flag, and the
                // first occurrence's entry keeps the running totals. The list order follows the
                // first time each pair appears.
                var protoMaterials = new Dictionary<Tuple<string, bool>, HistoricPrintJobMaterial>();
                foreach (var material in job.Materials)
                {
                    // The display name is used when present, otherwise the internal name. It
                    // becomes both the merge key and the entry's display_name.
                    string materialName = string.IsNullOrWhiteSpace(material.DisplayName) ? material.Name : material.DisplayName;
                    HistoricPrintJobMaterial protoMaterial;
                    var materialNameSupportPair = new Tuple<string, bool>(materialName, material.IsSupport);
                    // A repeat of the same pair adds its amounts to the existing entry. For
                    // example, two non-support "Resin A" rows with actual usage 10 and 5 give one
                    // entry with 15; the name and unit of the first row are kept.
                    if (protoMaterials.TryGetValue(materialNameSupportPair, out protoMaterial))
                    {
                        protoMaterial.actual_amount += material.UsageActual;
                        protoMaterial.estimated_amount += material.UsageEstimated;
                    }
                    else
                    {
                        protoMaterial = new HistoricPrintJobMaterial
                        {
                            actual_amount = material.UsageActual,
                            name = material.Name,
                            display_name = materialName,
                            unit = material.Unit,
                            estimated_amount = material.UsageEstimated,
                            is_support = material.IsSupport
                        };
                        protoJob.material_usage.Add(protoMaterial);
                        protoMaterials.Add(materialNameSupportPair, protoMaterial);
                    }
                }
            }

            // Each property key is copied with the value looked up for it, in the order the
            // dictionary's keys enumerate.
            if (job.Properties != null)
            {
                foreach (var property in job.Properties.Keys)
                {
                    Property protoProperty = new Property
                    {
                        key = property,
                        value = job.Properties[property]
                    };
                    protoJob.properties.Add(protoProperty);
                }
            }

            // Capabilities keep their enum names unchanged. Parts become models carrying only the
            // name and quantity.
            if (job.JobCapabilities != null)
                protoJob.job_capabilities.AddRange(BuildJobCapabilities(job.JobCapabilities));

            if (job.Parts != null)
            {
                foreach (var part in job.Parts)
                {
                    protoJob.parts.Add(new HistoricPrintJobModel
                    {
                        name = part.Name,
                        quantity = part.Quantity
                    });
                }
            }

            return protoJob;
        }


        public JobImageRequest BuildJobImageRequest(string printerId, string jobId) =>
            new JobImageRequest
            {
                printer_id = printerId,
                job_id = jobId
            };

        public JobImageResponse BuildJobImageResponse(string filepath) =>
            new JobImageResponse
            {
                image_filepath = filepath
            };

        public PauseJobResponse BuildPauseJobResponse(
            string printerId, PrinterQueue printerQueue) => new PauseJobResponse
        {
            printer_id = printerId,
            resulting_queue = printerQueue
        };

        public ResumeJobResponse BuildResumeJobResponse(
            string printerId, PrinterQueue printerQueue) => new ResumeJobResponse
        {
            printer_id = printerId,
            resulting_queue = printerQueue
        };

        public RescheduleJobStartResponse BuildRescheduleJobSartResponse(
            string printerId, PrinterQueue printerQueue) => new RescheduleJobStartResponse
        {
            printer_id = printerId,
            resulting_queue = printerQueue
        };

        public RestartJobResponse BuildRestartJobResponse(
            string printerId, PrinterQueue printerQueue) => new RestartJobResponse
        {
            printer_id = printerId,
            resulting_queue = printerQueue
        };

        public ClearQueueResponse BuildClearQueueResponse(
            string printerId, PrinterQueue printerQueue) => new ClearQueueResponse
        {
            printer_id = printerId,
            resulting_queue = printerQueue
        };

        /// <summary>
        /// A null list gives an empty list. Otherwise each status becomes a name and time pair, in
        /// the original order.
        /// </summary>
        private List<JobStatus> BuildProtobufJobStatuses(List<PrintJobStatus> jobStatuses)
        {
            if (jobStatuses == null) return new List<JobStatus>();

            return jobStatuses.Select(jobStatus => new JobStatus
                {
                    status_name = jobStatus.Name,
                    status_time = jobStatus.Time
                })
                .ToList();
        }

        /// <summary>
        /// A null dictionary gives an empty list. Each entry becomes an option name and value pair,
        /// in the dictionary's enumeration order.
        /// </summary>
        private List<PrinterSpecificOptions> BuildProtobufPrinterSpecificOptions(
            Dictionary<string, string> printerSpecificOptions)
        {
            if (printerSpecificOptions == null) return new List<PrinterSpecificOptions>();

            return printerSpecificOptions.Select(option => new PrinterSpecificOptions
                {
                    option_name = option.Key,
                    option_value = option.Value
                })
                .ToList();
        }

        /// <summary>
        /// Item1 is the command's success flag and Item2 the resulting status. The tuple and its
        /// status must not be null, because both are read directly.
        /// </summary>
        public PrinterStatusCommandResponse BuildPrinterStatusCommandResponse(
            string printerId, Tuple<bool, PrinterService.PrinterStatus> result) => 
            new PrinterStatusCommandResponse
            {
                printer_id = printerId,
                result = result.Item1,
                printer_status = BuildProtobufPrinterStatus(result.Item2)
            };

        public SendNeutralPrinterFirmwareFileRequest BuildSendNeutralPrinterFirmwareFileRequest(
          string printer_ip, string filename) => new SendNeutralPrinterFirmwareFileRequest {
            printer_ip_address = printer_ip,
            filename = filename
        };

        public SendNeutralPrinterFirmwareFileResponse BuildSendNeutralPrinterFirmwareFileResponse(bool result) => new SendNeutralPrinterFirmwareFileResponse {
          result = result
        };
    }
}
