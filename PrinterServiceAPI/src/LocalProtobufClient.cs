/*
 * Turns each typed call into one round trip with the printer service. A public method asks
 * MessageBuilder for the request message, and SendRequest pairs it with its MessageType.
 * RequestAndResponse wraps it in a Request tagged with the API's client id and a fresh GUID, then
 * waits for the reply. An ERROR reply becomes a PrinterServiceException, and any exception raised
 * inside SendRequest is reported through OnError before being rethrown. The caller casts the reply
 * body to the expected response type and returns one or two of its fields; the only shared state
 * is the PrinterServiceAPI instance, which Connect starts and Teardown stops.
 */
using System;
using System.IO;
using System.Collections.Generic;

using AlveRia.Transports;
using PrinterService;
using PrinterService.Config;
using PrinterService.Protobuf;
using PrinterService.PSUtil;
using PrinterStatus = PrinterService.Protobuf.PrinterStatus;
using PrintJob = PrinterService.Protobuf.PrintJob;

namespace PrinterServiceAPI
{
    /**
     * Provides methods for each type of request sent to the printer service, wrapping each request in its
     * protobuf message and unwrapping the matching response.
     */
    public class LocalProtobufClient
    {
        /// <summary>
        /// Starts with an empty handler so the event can be raised without a null check. Handlers
        /// added with += run alongside it, and because the lambda is anonymous, no subscriber can
        /// remove it with -=.
        /// </summary>
        public event ErrorEventHandler OnError = (e, s) => { };

        /// <summary>
        /// Single transport object used by every request; it is created in the constructor and is
        /// only started and stopped through Connect and Teardown.
        /// </summary>
        protected readonly PrinterServiceAPI _api;

        /// <summary>
        /// Builds the API from config but does not connect it. Connect must be called before any
        /// request, otherwise RequestAndResponse throws PrinterServiceException, which SendRequest
        /// reports through OnError.
        /// </summary>
        public LocalProtobufClient(IPrinterServiceConfig config)
        {
            _api = new PrinterServiceAPI(config);
        }

        /// <summary>
        /// Wraps the exception in ErrorEventArgs and raises OnError with this client as sender; the
        /// sender argument passed in is not used.
        /// </summary>
        private void OnErrorMessage(
            object sender,
            Exception e)
        {
            OnError(this, new ErrorEventArgs(e));
        }

        /// <summary>
        /// The reply body is discarded, but an ERROR reply or a failed transport call still throws
        /// through SendRequest.
        /// </summary>
        public void AuthenticatePrinter(string printerId)
        {
            AuthenticatePrinterRequest message = MessageBuilder.BuildAuthenticatePrinterRequest(printerId);
            SendRequest(MessageType.AUTHENTICATE_PRINTER_REQ, message);
        }

        /// <summary>
        /// Same as the two-argument overload with a null technology, which is passed on to
        /// MessageBuilder unchanged.
        /// </summary>
        public Printer AddPrinter(string ipAddress)
        {
            return AddPrinter(ipAddress: ipAddress, technology: null);
        }

        public Printer AddPrinter(string ipAddress, string technology)
        {
            // Validation happens inside AddPrinterResponse before anything is sent, so an invalid
            // address throws ArgumentException without raising OnError.
            AddPrinterResponse response = AddPrinterResponse(ipAddress, technology);
            return response.printer;
        }

        public bool RemoveOfflinePrinter(string printerId)
        {
            RemoveOfflinePrinterRequest message = MessageBuilder.BuildRemoveOfflinePrinterRequest(printerId);
            // The bool is the service's result field; a failure reported as an ERROR reply throws
            // instead of returning false.
            var response = (RemoveOfflinePrinterResponse)SendRequest(MessageType.REMOVE_OFFLINE_PRINTER_REQ, message);
            return response.result;
        }

        public bool CheckIfLocallyConnected(string ipAddress)
        {
            CheckIfLocallyConnectedRequest message = MessageBuilder.BuildCheckIfLocallyConnectedRequest(ipAddress);
            var response = (CheckIfLocallyConnectedResponse)SendRequest(MessageType.CHECK_IF_LOCALLY_CONNECTED_REQ, message);
            return response.result;
        }

        /// <summary>
        /// Defaults mean online printers only, a history limit of 20 per queue, and a null denied
        /// list, which is handed to MessageBuilder as is.
        /// </summary>
        public List<Printer> GetPrinters(
            bool includeOffline = false,
            uint printerQueueHistoryLimit = 20,
            IEnumerable<DeniedPrinter> deniedPrinters = null)
        {
            GetPrintersRequest message =
                MessageBuilder.BuildGetPrintersRequest(
                    includeOffline: includeOffline,
                    printerQueueHistoryLimit: printerQueueHistoryLimit,
                    deniedPrinters: deniedPrinters);
            var response = (GetPrintersResponse)SendRequest(MessageType.GET_PRINTERS_REQ, message);

            return response.printers;
        }

        public string GetProtocolVersion()
        {
            ProtocolVersionRequest message = MessageBuilder.BuildProtocolVersionRequest();
            var response = (ProtocolVersionResponse)SendRequest(MessageType.PROTOCOL_VERSION_REQ, message);

            return response.protocol_version;
        }

        /// <summary>
        /// Returns only the filename field of the reply, not file contents. GetJobHistoryFile,
        /// GetConfiguration, GetStatusFile and GetSupportFiles follow the same pattern.
        /// </summary>
        public string GetJobLog(string printerId)
        {
            JobLogRequest message = MessageBuilder.BuildJobLogRequest(printerId);
            var response = (JobLogResponse)SendRequest(MessageType.JOB_LOG_REQ, message);

            return response.filename;
        }

        public string GetJobHistoryFile(string printerId, string jobDetailsId)
        {
            JobHistoryFileRequest message = MessageBuilder.BuildJobDetailedHistoryRequest(printerId, jobDetailsId);
            var response = (JobHistoryFileResponse)SendRequest(MessageType.JOB_HISTORY_FILE_REQ, message);

            return response.filename;
        }

        public string GetConfiguration(string printerId, string filePath)
        {
            GetConfigRequest message = MessageBuilder.BuildGetConfigRequest(printerId, filePath);
            var response = (GetConfigResponse)SendRequest(MessageType.GET_CONFIG_REQ, message);

            return response.filename;
        }

        /// <summary>
        /// The two overloads differ only in whether requestType reaches MessageBuilder; sending and
        /// casting are shared in GetSanitizedLogsResponse, and the whole response object is
        /// returned.
        /// </summary>
        public SanitizedLogsResponse GetSanitizedLogs(string printerId, string watermark)
        {
            SanitizedLogsRequest message = MessageBuilder.BuildGetSanitizedLogRequest(printerId, watermark);

            return GetSanitizedLogsResponse(message);
        }

        public SanitizedLogsResponse GetSanitizedLogs(string printerId, string watermark, PrinterServiceModels.RequestType requestType)
        {
            SanitizedLogsRequest message = MessageBuilder.BuildGetSanitizedLogRequest(printerId, watermark, requestType);

            return GetSanitizedLogsResponse(message);
        }

        public string GetStatusFile(string printerId, string filePath)
        {
            GetStatusFileRequest message = MessageBuilder.BuildGetStatusFileRequest(printerId, filePath);
            var response = (GetStatusFileResponse)SendRequest(MessageType.GET_STATUS_FILE_REQ, message);

            return response.filename;
        }

        public string GetSupportFiles(string printerId)
        {
            SupportFilesRequest message = MessageBuilder.BuildSupportFilesRequest(printerId);
            var response = (SupportFilesResponse)SendRequest(MessageType.SUPPORT_FILES_REQ, message);

            return response.filename;
        }

        public PrinterStatus GetPrinterStatus(string printerId)
        {
            PrinterStatusRequest message = MessageBuilder.BuildGetPrinterStatusRequest(printerId);
            var response = (PrinterStatusResponse)SendRequest(MessageType.PRINTER_STATUS_REQ, message);

            return response.printer_status;
        }

        public string GetCameraImage(string printerId)
        {
            var message = MessageBuilder.BuildCameraImageRequest(printerId);
            var response = (CameraImageResponse)SendRequest(MessageType.CAMERA_IMAGE_REQ, message);
            return response.image_filepath;
        }

        /// <summary>
        /// Unlike GetCameraImage, this uses the multi-camera message type and a different response
        /// type.
        /// </summary>
        public string[] GetCameraImages(string printerId)
        {
            MultiCameraImageRequest message = MessageBuilder.BuildCameraImagesRequest(printerId);
            var response = (MultiCameraImageResponse)SendRequest(MessageType.MULTI_CAMERA_IMAGE_REQ, message);

            // The result is always a two-element array: index 0 comes from image_filepath1 and
            // index 1 from image_filepath2, whatever the reply holds.
            return new[] { response.image_filepath1, response.image_filepath2 };
        }

        /// <summary>
        /// The SubmitPrintJob overloads chain toward the five-argument form. Owner defaults to
        /// null, jobName to null, and printerSpecificOptions to a new empty dictionary, so these
        /// shortcuts never pass a null options map.
        /// </summary>
        public PrintJob SubmitPrintJob(
            string printerId,
            string filePath)
        {
            return SubmitPrintJob(printerId: printerId, filePath: filePath, owner: null);
        }

        public PrintJob SubmitPrintJob(
            string printerId,
            string filePath,
            string owner)
        {
            return SubmitPrintJob(printerId: printerId, filePath: filePath, owner: owner, jobName: null);
        }

        public PrintJob SubmitPrintJob(
            string printerId,
            string filePath,
            string owner,
            string jobName)
        {
            return SubmitPrintJob(printerId: printerId, filePath: filePath, owner: owner, jobName: jobName, printerSpecificOptions: new Dictionary<string, string>());
        }

        public PrintJob SubmitPrintJob(
            string printerId,
            string filePath,
            string owner,
            string jobName,
            Dictionary<string, string> printerSpecificOptions)
        {
            SubmitPrintJobRequest message = MessageBuilder.BuildSubmitPrintJobRequest(printerId, filePath, owner, jobName, printerSpecificOptions);
            var response = (SubmitPrintJobResponse)SendRequest(MessageType.SUBMIT_PRINT_JOB_REQ, message);

            return response.print_job;
        }

        /// <summary>
        /// The positions are forwarded without checks. The returned queue is the service's queue
        /// after the move.
        /// </summary>
        public PrinterQueue ReorderPrinterQueue(string printerId, string jobId, int oldPosition, int newPosition)
        {
            ReorderPrinterQueueRequest message = MessageBuilder.BuildReorderPrinterQueueRequest(printerId, jobId, oldPosition, newPosition);
            var response = (ReorderPrinterQueueResponse)SendRequest(MessageType.REORDER_PRINTER_QUEUE_REQ, message);

            return response.resulting_queue;
        }

        public PrinterQueue DeleteQueuedJob(string printerId, string jobId)
        {
            DeleteQueuedJobRequest message = MessageBuilder.BuildDeleteQueuedJobRequest(printerId, jobId);
            var response = (DeleteQueuedJobResponse)SendRequest(MessageType.DELETE_QUEUED_JOB_REQ, message);

            return response.resulting_queue;
        }

        /// <summary>
        /// PausePrinter, DeleteJobHistory and StandByMode all expect a
        /// PrinterStatusCommandResponse. Each pairs that reply's result flag with its printer
        /// status.
        /// </summary>
        public Tuple<bool, PrinterStatus> PausePrinter(string printerId, string user)
        {
            PausePrinterRequest message = MessageBuilder.BuildPausePrinterRequest(printerId, user);
            var response = (PrinterStatusCommandResponse)SendRequest(MessageType.PAUSE_PRINTER_REQ, message);

            return new Tuple<bool, PrinterStatus>(response.result, response.printer_status);
        }

        public Tuple<bool, PrinterStatus> DeleteJobHistory(string printerId, string user)
        {
            DeleteJobHistoryRequest message = MessageBuilder.BuildDeleteJobHistoryRequest(printerId, user);
            var response = (PrinterStatusCommandResponse)SendRequest(MessageType.DELETE_JOB_HISTORY_REQ, message);

            return new Tuple<bool, PrinterStatus>(response.result, response.printer_status);
        }

        public Tuple<bool, PrinterStatus> StandByMode(string printerId, string user, StandByMode mode)
        {
            StandByModeRequest message = MessageBuilder.BuildStandByModeRequest(printerId, user, mode);
            var response = (PrinterStatusCommandResponse)SendRequest(MessageType.STAND_BY_MODE_REQ, message);

            return new Tuple<bool, PrinterStatus>(response.result, response.printer_status);
        }

        public string ThreadsDump()
        {
            ThreadsRequest message = MessageBuilder.BuildThreadDumpRequest();
            var response = (ThreadsResponse)SendRequest(MessageType.THREADS_REQ, message);

            return response.threads;
        }

        public string GetMetrics()
        {
            MetricsRequest message = MessageBuilder.BuildMetricsRequest();
            var response = (MetricsResponse)SendRequest(MessageType.METRICS_REQ, message);

            return response.metrics_data;
        }

        public string DumpStats()
        {
            DumpStatsRequest message = MessageBuilder.BuildDumpStatsRequest();
            var response = (DumpStatsResponse)SendRequest(MessageType.DUMP_STATS_REQ, message);

            return response.stats_data;
        }

        public string GetVersion()
        {
            GetVersionRequest message = MessageBuilder.BuildGetVersionRequest();
            var response = (GetVersionResponse)SendRequest(MessageType.GET_VERSION_REQ, message);

            return response.version;
        }

        public string HealthCheck()
        {
            HealthCheckRequest message = MessageBuilder.BuildHealthCheckRequest();
            var response = (HealthCheckResponse)SendRequest(MessageType.HEALTHCHECK_REQ, message);

            return response.healthcheck_data;
        }

        /// <summary>
        /// SendFirmwareFile, SendLicenseFile and SendSetupCode each return the printer status
        /// carried in their own response type.
        /// </summary>
        public PrinterStatus SendFirmwareFile(string printerId, string filePath, string username)
        {
            SendFirmwareFileRequest message = MessageBuilder.BuildSendFirmwareFileRequest(printerId, filePath, username);
            var response = (SendFirmwareFileResponse)SendRequest(MessageType.SEND_FIRMWARE_FILE_REQ, message);

            return response.printer_status;
        }

        public PrinterStatus SendLicenseFile(string printerId, string filePath, string username)
        {
            SendLicenseFileRequest message = MessageBuilder.BuildSendLicenseFileRequest(printerId, filePath, username);
            var response = (SendLicenseFileResponse)SendRequest(MessageType.SEND_LICENSE_FILE_REQ, message);

            return response.printer_status;
        }

        public PrinterStatus SendSetupCode(string printerId, string setupCode, string username)
        {
            SendSetupCodeRequest message = MessageBuilder.BuildSendSetupCodeRequest(printerId, setupCode, username);
            var response = (SendSetupCodeResponse)SendRequest(MessageType.SEND_SETUP_CODE_REQ, message);

            return response.printer_status;
        }

        public PrinterHistory GetPrinterHistory(string printerId, int maxJobCount, string watermark)
        {
            PrinterHistoryRequest message = MessageBuilder.BuildPrinterHistoryRequest(printerId, maxJobCount, watermark);
            var response = (PrinterHistoryResponse)SendRequest(MessageType.PRINTER_HISTORY_REQ, message);

            return response.history;
        }

        public PrinterQueue PauseJob(string printerId, string jobId)
        {
            PauseJobRequest message = MessageBuilder.BuildPauseJobRequest(printerId, jobId);
            var response = (PauseJobResponse)SendRequest(MessageType.PAUSE_JOB_REQ, message);

            return response.resulting_queue;
        }

        /// <summary>
        /// sliceNumber is forwarded unchanged; the method returns the queue carried in the reply.
        /// </summary>
        public PrinterQueue ResumeJob(string printerId, string jobId, uint sliceNumber)
        {
            ResumeJobRequest message = MessageBuilder.BuildResumeJobRequest(printerId, jobId, sliceNumber);
            var response = (ResumeJobResponse)SendRequest(MessageType.RESUME_JOB_REQ, message);

            return response.resulting_queue;
        }

        public PrinterQueue RestartJob(string printerId, string jobId, string owner)
        {
            RestartJobRequest message = MessageBuilder.BuildRestartJobRequest(printerId, jobId, owner);
            var response = (RestartJobResponse)SendRequest(MessageType.RESTART_JOB_REQ, message);

            return response.resulting_queue;
        }

        /// <summary>
        /// Stops the shared API. While _api reports it is not connected, every request throws from
        /// the check in RequestAndResponse.
        /// </summary>
        public void Teardown()
        {
            _api.Stop();
        }

        /// <summary>
        /// Returns the raw reply so AddPrinter can take its printer field. IsValidPrinterAddress
        /// both checks the input and yields validatedIpAddress, which is the string actually sent,
        /// so the request may carry a different form from ipAddress.
        /// </summary>
        private AddPrinterResponse AddPrinterResponse(string ipAddress, string technology)
        {
            string validatedIpAddress;
            if (!PrinterAddressValidator.IsValidPrinterAddress(ipAddress, out validatedIpAddress))
            {
                throw new ArgumentException("Invalid IP address specified for printer", nameof(ipAddress));
            }

            var message = MessageBuilder.BuildAddPrinterRequest(validatedIpAddress, technology);
            return (AddPrinterResponse)SendRequest(MessageType.ADD_PRINTER_REQ, message);
        }

        private SanitizedLogsResponse GetSanitizedLogsResponse(SanitizedLogsRequest message)
        {
            return (SanitizedLogsResponse)SendRequest(MessageType.GET_SANITIZED_LOGS_REQ, message);
        }

        /// <summary>
        /// Central path for all public requests. Any exception from the connection check, the
        /// transport or the ERROR branch is reported through OnError and then rethrown with a bare
        /// throw, which keeps the original stack trace. The caller casts the returned object
        /// outside this try, so a reply of an unexpected type surfaces as InvalidCastException with
        /// no OnError notification.
        /// </summary>
        private object SendRequest(
            MessageType type,
            object message)
        {
            try
            {
                var reply = RequestAndResponse(new MessageBody
                {
                    MessageType = type,
                    Message = message
                });

                // The service reports failure as an ordinary reply of type ERROR. It becomes a
                // PrinterServiceException carrying both the error text and the user message code,
                // which the catch below reports and rethrows.
                if (reply.MessageType == MessageType.ERROR)
                {
                    var errorReply = (ErrorResponse)reply.Message;
                    throw new PrinterServiceException(errorReply.error_message, errorReply.user_message_code);
                }

                return reply.Message;
            }
            catch (Exception exception)
            {
                OnErrorMessage(this, exception);
                throw;
            }
        }

        /// <summary>
        /// Protected so subclasses can send a MessageBody directly. Unlike SendRequest, it neither
        /// turns ERROR replies into exceptions nor raises OnError.
        /// </summary>
        protected MessageBody RequestAndResponse(MessageBody message)
        {
            if (!_api.IsConnected)
            {
                throw new PrinterServiceException("Api is not connected!");
            }

            // A new GUID per call gives each request its own id, which also appears in the failure
            // message below.
            string requestId = Guid.NewGuid().ToString();
            var request = new Request<MessageType>(_api.ClientId, requestId, message.MessageType, message.Message);
            // Reading Result makes the call synchronous, so the calling thread waits here until
            // the API yields a response.
            Response<MessageType> response = _api.Request(request).Result;

            // A missing response is treated as a failure rather than returned as an empty body.
            if (response == null)
            {
                throw new MessageFailureException($"Request:{requestId} type:{message} failed with unknown error - no message body.");
            }

            // Only the type and body are copied into the returned MessageBody, which is all
            // SendRequest inspects.
            return new MessageBody { MessageType = response.MessageType, Message = response.Message };
        }

        public bool IsConnected => _api.IsConnected;

        /// <summary>
        /// Starts the shared API. This is required before any request, since RequestAndResponse
        /// checks IsConnected first.
        /// </summary>
        public void Connect()
        {
            _api.Start();
        }
    }
}
