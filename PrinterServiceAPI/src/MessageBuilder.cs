/*
 * Static factory methods turn plain arguments into printer-service protocol message objects, one
 * method per request or response type. Each method creates a new message with an object
 * initializer and copies its arguments into the matching fields. None of them validates, trims or
 * converts a value, so null strings and out-of-range numbers reach the message unchanged. Only
 * BuildGetPrintersRequest and BuildSubmitPrintJobRequest fill repeated fields, and one
 * BuildGetSanitizedLogRequest overload converts an enum to its name. No state is shared between
 * calls, so the methods can be called in any order.
 */
using AlveRia.Transports;
using PrinterService.Protobuf;
using System.Collections.Generic;
using PrinterServiceModels;

namespace PrinterServiceAPI
{
    public static class MessageBuilder
    {
        /// <summary>
        /// Builds the printer list query. deniedPrinters is optional and defaults to null, while
        /// the two scalar arguments are always set.
        /// </summary>
        public static GetPrintersRequest BuildGetPrintersRequest(bool includeOffline, uint printerQueueHistoryLimit, IEnumerable<PrinterService.Protobuf.DeniedPrinter> deniedPrinters = null)
        {
            GetPrintersRequest getPrintersRequest = new GetPrintersRequest
            {
                include_offline = includeOffline,
                printer_queue_history_limit = printerQueueHistoryLimit
            };

            // A null sequence skips the copy and leaves denied_printers as the message constructor
            // created it, and an empty sequence adds nothing. AddRange enumerates the sequence
            // here, so a lazy query runs at build time.
            if(deniedPrinters != null)
            {
                getPrintersRequest.denied_printers.AddRange(deniedPrinters);
            }

            return getPrintersRequest;
        }

        /// <summary>
        /// Both strings are stored as given. The address is not parsed, so any text, including
        /// null, becomes printer_ip_address.
        /// </summary>
        public static AddPrinterRequest BuildAddPrinterRequest(string ipAddress, string technology)
        {
            return new AddPrinterRequest
            {
                printer_ip_address = ipAddress,
                technology = technology
            };
        }

        public static JobLogRequest BuildJobLogRequest(string printerId)
        {
            return new JobLogRequest
            {
                printer_id = printerId
            };
        }

        /// <summary>
        /// filePath is written to the filename field. The status-file, print-job, firmware and
        /// license builders use the same mapping.
        /// </summary>
        public static GetConfigRequest BuildGetConfigRequest(string printerId, string filePath)
        {
            return new GetConfigRequest
            {
               printer_id = printerId,
               filename = filePath
            };
        }

        /// <summary>
        /// jobDetailsId fills job_detailed_history_id, so the method name and the request type name
        /// differ from the field they populate.
        /// </summary>
        public static JobHistoryFileRequest BuildJobDetailedHistoryRequest(string printerId, string jobDetailsId)
        {
            return new JobHistoryFileRequest
            {
                printer_id = printerId,
                job_detailed_history_id = jobDetailsId
            };
        }
        
        public static GetStatusFileRequest BuildGetStatusFileRequest(string printerId, string filePath)
        {
            return new GetStatusFileRequest
            {
                printer_id = printerId,
                filename = filePath
            };
        }
        
        public static SupportFilesRequest BuildSupportFilesRequest(string printerId)
        {
            return new SupportFilesRequest
            {
                printer_id = printerId
            };
        }

        public static CameraImageRequest BuildCameraImageRequest(string printerId)
        {
            return new CameraImageRequest
            {
                printer_id = printerId
            };
        }

        /// <summary>
        /// Unlike BuildCameraImageRequest, this builds a MultiCameraImageRequest, though both carry
        /// only printer_id.
        /// </summary>
        public static MultiCameraImageRequest BuildCameraImagesRequest(string printerId)
        {
            return new MultiCameraImageRequest
            {
                printer_id = printerId
            };
        }

        public static PrinterStatusRequest BuildGetPrinterStatusRequest(string printerId)
        {
            return new PrinterStatusRequest
            {
               printer_id = printerId
            };
        }

        public static AuthenticatePrinterRequest BuildAuthenticatePrinterRequest(string printerId)
        {
            return new AuthenticatePrinterRequest
            {
                printer_id = printerId
            };
        }

        /// <summary>
        /// Sets the four scalar fields first, then appends one PrinterSpecificOptions entry per
        /// dictionary pair.
        /// </summary>
        public static SubmitPrintJobRequest BuildSubmitPrintJobRequest(string printerId, string filePath, string owner, string jobName, Dictionary<string, string> printerSpecificOptions)
        {
            SubmitPrintJobRequest submitPrintJobRequest = new SubmitPrintJobRequest
            {
                printer_id = printerId,
                filename = filePath,
                owner = owner,
                jobname = jobName
            };

            // printerSpecificOptions must not be null, because foreach over a null dictionary
            // throws NullReferenceException before anything is returned. An empty dictionary
            // yields a request with no options. Entries are appended in the dictionary's
            // enumeration order, which Dictionary does not guarantee to match insertion order. For
            // example, {"a":"1","b":"2"} gives two entries, with option_name a and b and values 1
            // and 2.
            foreach (var option in printerSpecificOptions)
            {
                submitPrintJobRequest.printer_specific_options.Add(
                    new PrinterSpecificOptions()
                    {
                        option_name = option.Key,
                        option_value = option.Value
                    }
                );
            }

            return submitPrintJobRequest;
        }

        /// <summary>
        /// oldPos and newPos are copied without range checks, so negative or equal positions reach
        /// the message as given.
        /// </summary>
        public static ReorderPrinterQueueRequest BuildReorderPrinterQueueRequest(string printerId, string jobId, int oldPos, int newPos)
        {
            return new ReorderPrinterQueueRequest
            {
                printer_id = printerId,
                job_id = jobId,
                old_position = oldPos,
                new_position = newPos
            };
        }
        
        /// <summary>
        /// Builds a response rather than a request. It pairs a printer id with the queue state
        /// after reordering, stored as passed.
        /// </summary>
        public static ReorderPrinterQueueResponse BuildReorderPrinterQueueResponse(string printerId,PrinterQueue printerQueue)
        {
            return new ReorderPrinterQueueResponse
            {
                printer_id = printerId,
                resulting_queue = printerQueue
            };
        }

        public static DeleteQueuedJobRequest BuildDeleteQueuedJobRequest(string printerId, string jobId)
        {
            return new DeleteQueuedJobRequest
            {
                printer_id = printerId,
                job_id = jobId
            };
        }

        /// <summary>
        /// Same shape as the reorder response: the printer id plus the queue left after the
        /// deletion.
        /// </summary>
        public static DeleteQueuedJobResponse BuildDeleteQueuedJobResponse(string printerId, PrinterQueue printerQueue)
        {
            return new DeleteQueuedJobResponse
            {
                printer_id = printerId,
                resulting_queue = printerQueue
            };
        }

        public static PausePrinterRequest BuildPausePrinterRequest(string printerId, string user )
        {
            return new PausePrinterRequest()
            {
                printer_id = printerId,
                user = user
            };
        }
        public static DeleteJobHistoryRequest BuildDeleteJobHistoryRequest(string printerId, string user)
        {
            return new DeleteJobHistoryRequest
            {
                printer_id = printerId,
                user = user
            };
        }

        /// <summary>
        /// mode is an enum value stored unchanged. No combination of user and mode is rejected
        /// here.
        /// </summary>
        public static StandByModeRequest BuildStandByModeRequest(string printerId, string user, StandByMode mode)
        {
            return new StandByModeRequest
            {
                printer_id = printerId,
                user = user,
                mode = mode
            };
        }

        /// <summary>
        /// The parameterless builders, from the thread dump through the protocol version, each
        /// return a fresh message with every field at its default.
        /// </summary>
        public static ThreadsRequest BuildThreadDumpRequest()
        {
            return new ThreadsRequest();
        }
        
        public static MetricsRequest BuildMetricsRequest()
        {
            return new MetricsRequest();
        }

        public static DumpStatsRequest BuildDumpStatsRequest()
        {
            return new DumpStatsRequest();
        }

        public static GetVersionRequest BuildGetVersionRequest()
        {
            return new GetVersionRequest();
        }

        public static HealthCheckRequest BuildHealthCheckRequest()
        {
            return new HealthCheckRequest();
        }

        public static ProtocolVersionRequest BuildProtocolVersionRequest()
        {
            return new ProtocolVersionRequest();
        }

        /// <summary>
        /// Builds the reply to a protocol-version query, carrying the version string as given.
        /// </summary>
        public static ProtocolVersionResponse BuildProtocolVersionResponse(string version)
        {
            return new ProtocolVersionResponse
            {
                protocol_version = version
            };
        }

        public static SendFirmwareFileRequest BuildSendFirmwareFileRequest(string printerId, string filePath, string username)
        {
            return new SendFirmwareFileRequest
            {
                printer_id = printerId,
                filename = filePath,
                username = username
            };
        }
       
        public static SendLicenseFileRequest BuildSendLicenseFileRequest(string printerId, string filePath, string username)
        {
            return new SendLicenseFileRequest
            {
                printer_id = printerId,
                filename = filePath,
                username = username
            };
        }

        /// <summary>
        /// setupCode is written to the setupcode field unaltered.
        /// </summary>
        public static SendSetupCodeRequest BuildSendSetupCodeRequest(string printerId, string setupCode ,string username)
        {
            return new SendSetupCodeRequest
            {
                printer_id = printerId,
                setupcode = setupCode,
                username = username
            };
        }

        /// <summary>
        /// This and the next three builders are internal, so only code in this assembly can call
        /// them. maxJobCount and watermark are copied without checks.
        /// </summary>
        internal static PrinterHistoryRequest BuildPrinterHistoryRequest(string printerId, int maxJobCount, string watermark)
        {
            return new PrinterHistoryRequest
            {
                printer_id = printerId,
                max_job_count = maxJobCount,
                watermark = watermark
            };
        }

        internal static PauseJobRequest BuildPauseJobRequest(string printerId, string jobId)
        {
            return new PauseJobRequest
            {
                printer_id = printerId,
                job_id = jobId
            };
        }

        /// <summary>
        /// sliceNumber is unsigned, so a negative slice cannot be expressed. 0 is passed through
        /// like any other value.
        /// </summary>
        internal static ResumeJobRequest BuildResumeJobRequest(string printerId, string jobId, uint sliceNumber)
        {
            return new ResumeJobRequest
            {
                printer_id = printerId,
                job_id = jobId,
                slice_number = sliceNumber
            };
        }

        internal static RestartJobRequest BuildRestartJobRequest(string printerId, string jobId, string owner)
        {
            return new RestartJobRequest
            {
                printer_id = printerId,
                job_id = jobId,
                owner = owner
            };
        }

        /// <summary>
        /// This overload leaves request_type at its default, and the overload below fills it.
        /// </summary>
        public static SanitizedLogsRequest BuildGetSanitizedLogRequest(string printerId, string watermark)
        {
            return new SanitizedLogsRequest
            {
                printer_id = printerId,
                watermark = watermark
            };
        }
        /// <summary>
        /// Enum.GetName turns the enum value into its declared member name, so the field carries
        /// text rather than a number. A value that matches no declared member yields null, which is
        /// then stored in request_type.
        /// </summary>
        public static SanitizedLogsRequest BuildGetSanitizedLogRequest(string printerId, string watermark, RequestType requestType)
        {
            return new SanitizedLogsRequest
            {
                printer_id = printerId,
                watermark = watermark,
                request_type = System.Enum.GetName(typeof(RequestType), requestType)
            };
        }

        public static RemoveOfflinePrinterRequest BuildRemoveOfflinePrinterRequest(string printerId)
        {
            return new RemoveOfflinePrinterRequest
            {
                printer_id = printerId
            };
        }

        /// <summary>
        /// Takes an address rather than a printer id, unlike most builders here. The value goes
        /// into ip_address unchanged.
        /// </summary>
        public static CheckIfLocallyConnectedRequest BuildCheckIfLocallyConnectedRequest(string ipAddress)
        {
            return new CheckIfLocallyConnectedRequest
            {
                ip_address=ipAddress
            };
        }

    }
}
