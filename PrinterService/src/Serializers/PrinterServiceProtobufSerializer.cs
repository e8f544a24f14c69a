/*
 * Builds the table that ties each MessageType value to the protobuf class that carries that kind
 * of message. It then installs that table as the static MessageTypeMapper of the
 * ProtobufSerializer base, closed over MessageType and EventType. Initialize is the only member,
 * and nothing else here fills the table, so it has to run before anything relies on that mapping.
 * Most request and response kinds map to their own class. Three response kinds share one class,
 * and ERROR has no request partner.
 */
using System;
using System.Collections.Generic;
using AlveRia.Serializers;
using PrinterService.Protobuf;

namespace PrinterService.Serializers
{
    /// <summary>
    /// The class adds no instance behaviour; it fixes the generic arguments and hosts Initialize.
    /// Static members of a generic class belong to each closed constructed type, so the mapper set
    /// here is the one seen through every ProtobufSerializer&lt;MessageType, EventType&gt;, not
    /// only through this subclass.
    /// </summary>
    public class PrinterServiceProtobufSerializer : ProtobufSerializer<MessageType, EventType>
    {
        /// <summary>
        /// Each call builds a fresh dictionary and replaces whatever table was assigned before. A
        /// second call therefore resets the mapping rather than merging into it, and any entries
        /// added to the old table after an earlier call are dropped.
        /// </summary>
        public static void Initialize()
        {
            // The collection initializer calls Add for each pair. Listing the same MessageType
            // twice compiles but throws ArgumentException when Initialize runs, so keys must stay
            // unique when new kinds are added. Values may repeat: DELETE_JOB_HISTORY_RESP,
            // PAUSE_PRINTER_RESP and STAND_BY_MODE_RESP all map to PrinterStatusCommandResponse,
            // so that class alone does not say which of the three kinds a message is. Some class
            // names differ from their keys, as GET_SANITIZED_LOGS_REQ maps to SanitizedLogsRequest
            // and SEND_LICENSE_STATUS_REQ to SetLicenseRequest. Follow the existing entries, not
            // the enum spelling, when adding pairs.
            ProtobufSerializer<MessageType, EventType>.MessageTypeMapper = new Dictionary<MessageType, Type>
            {
                {MessageType.ADD_PRINTER_REQ, typeof(AddPrinterRequest)},
                {MessageType.ADD_PRINTER_RESP, typeof(AddPrinterResponse)},
                {MessageType.AUTHENTICATE_PRINTER_REQ, typeof(AuthenticatePrinterRequest)},
                {MessageType.AUTHENTICATE_PRINTER_RESP, typeof(AuthenticatePrinterResponse)},
                {MessageType.CONNECT_TO_PRINTER_REQ, typeof(ConnectToPrinterRequest)},
                {MessageType.CONNECT_TO_PRINTER_RESP, typeof(ConnectToPrinterResponse)},
                {MessageType.GET_PRINTERS_REQ, typeof(GetPrintersRequest)},
                {MessageType.GET_PRINTERS_RESP, typeof(GetPrintersResponse)},
                {MessageType.HEALTHCHECK_REQ, typeof(HealthCheckRequest)},
                {MessageType.HEALTHCHECK_RESP, typeof(HealthCheckResponse)},
                {MessageType.JOB_LOG_REQ, typeof(JobLogRequest)},
                {MessageType.JOB_LOG_RESP, typeof(JobLogResponse)},
                {MessageType.JOB_HISTORY_FILE_REQ, typeof(JobHistoryFileRequest)},
                {MessageType.JOB_HISTORY_FILE_RESP, typeof(JobHistoryFileResponse)},
                {MessageType.PROTOCOL_VERSION_REQ, typeof(ProtocolVersionRequest)},
                {MessageType.PROTOCOL_VERSION_RESP, typeof(ProtocolVersionResponse)},
                {MessageType.CAMERA_IMAGE_REQ, typeof(CameraImageRequest)},
                {MessageType.CAMERA_IMAGE_RESP, typeof(CameraImageResponse)},
                {MessageType.MULTI_CAMERA_IMAGE_REQ, typeof(MultiCameraImageRequest)},
                {MessageType.MULTI_CAMERA_IMAGE_RESP, typeof(MultiCameraImageResponse)},
                {MessageType.CHECK_IF_LOCALLY_CONNECTED_REQ, typeof(CheckIfLocallyConnectedRequest)},
                {MessageType.CHECK_IF_LOCALLY_CONNECTED_RESP, typeof(CheckIfLocallyConnectedResponse)},
                {MessageType.METRICS_REQ, typeof(MetricsRequest)},
                {MessageType.METRICS_RESP, typeof(MetricsResponse)},
                {MessageType.PRINTER_STATUS_REQ, typeof(PrinterStatusRequest)},
                {MessageType.PRINTER_STATUS_RESP, typeof(PrinterStatusResponse)},
                {MessageType.SUBMIT_PRINT_JOB_REQ, typeof(SubmitPrintJobRequest)},
                {MessageType.SUBMIT_PRINT_JOB_RESP, typeof(SubmitPrintJobResponse)},
                {MessageType.REORDER_PRINTER_QUEUE_REQ, typeof(ReorderPrinterQueueRequest)},
                {MessageType.REORDER_PRINTER_QUEUE_RESP, typeof(ReorderPrinterQueueResponse)},
                {MessageType.DELETE_QUEUED_JOB_REQ, typeof(DeleteQueuedJobRequest)},
                {MessageType.DELETE_QUEUED_JOB_RESP, typeof(DeleteQueuedJobResponse)},
                {MessageType.THREADS_REQ, typeof(ThreadsRequest)},
                {MessageType.THREADS_RESP, typeof(ThreadsResponse)},
                {MessageType.SEND_FIRMWARE_FILE_REQ, typeof(SendFirmwareFileRequest)},
                {MessageType.SEND_FIRMWARE_FILE_RESP, typeof(SendFirmwareFileResponse)},
                {MessageType.GET_CONFIG_REQ, typeof(GetConfigRequest)},
                {MessageType.GET_CONFIG_RESP, typeof(GetConfigResponse)},
                {MessageType.DUMP_STATS_REQ, typeof(DumpStatsRequest)},
                {MessageType.DUMP_STATS_RESP, typeof(DumpStatsResponse)},
                {MessageType.PRINTER_HISTORY_REQ, typeof(PrinterHistoryRequest)},
                {MessageType.PRINTER_HISTORY_RESP, typeof(PrinterHistoryResponse)},
                {MessageType.JOB_IMAGE_REQ, typeof(JobImageRequest)},
                {MessageType.JOB_IMAGE_RESP, typeof(JobImageResponse)},
                {MessageType.PAUSE_JOB_REQ, typeof(PauseJobRequest)},
                {MessageType.PAUSE_JOB_RESP, typeof(PauseJobResponse)},
                {MessageType.RESUME_JOB_REQ, typeof(ResumeJobRequest)},
                {MessageType.RESUME_JOB_RESP, typeof(ResumeJobResponse)},
                {MessageType.RESTART_JOB_REQ, typeof(RestartJobRequest)},
                {MessageType.RESTART_JOB_RESP, typeof(RestartJobResponse)},
                {MessageType.SUPPORT_FILES_REQ, typeof(SupportFilesRequest)},
                {MessageType.SUPPORT_FILES_RESP, typeof(SupportFilesResponse)},
                {MessageType.CLEAR_QUEUE_REQ, typeof(ClearQueueRequest)},
                {MessageType.CLEAR_QUEUE_RESP, typeof(ClearQueueResponse)},
                {MessageType.GET_STATUS_FILE_REQ, typeof(GetStatusFileRequest)},
                {MessageType.GET_STATUS_FILE_RESP, typeof(GetStatusFileResponse)},
                {MessageType.GET_SANITIZED_LOGS_REQ, typeof(SanitizedLogsRequest)},
                {MessageType.GET_SANITIZED_LOGS_RESP, typeof(SanitizedLogsResponse)},
                {MessageType.RESCHEDULE_JOB_START_REQ, typeof(RescheduleJobStartRequest)},
                {MessageType.RESCHEDULE_JOB_START_RESP, typeof(RescheduleJobStartResponse)},
                {MessageType.GET_VERSION_REQ, typeof(GetVersionRequest)},
                {MessageType.GET_VERSION_RESP, typeof(GetVersionResponse)},
                {MessageType.DELETE_JOB_HISTORY_REQ, typeof(DeleteJobHistoryRequest)},
                {MessageType.DELETE_JOB_HISTORY_RESP, typeof(PrinterStatusCommandResponse)},
                {MessageType.PAUSE_PRINTER_REQ, typeof(PausePrinterRequest)},
                {MessageType.PAUSE_PRINTER_RESP, typeof(PrinterStatusCommandResponse)},
                {MessageType.STAND_BY_MODE_REQ, typeof(StandByModeRequest)},
                {MessageType.STAND_BY_MODE_RESP, typeof(PrinterStatusCommandResponse)},
                {MessageType.SEND_LICENSE_FILE_REQ, typeof(SendLicenseFileRequest)},
                {MessageType.SEND_LICENSE_FILE_RESP, typeof(SendLicenseFileResponse)},
                {MessageType.SEND_SETUP_CODE_REQ, typeof(SendSetupCodeRequest)},
                {MessageType.SEND_SETUP_CODE_RESP, typeof(SendSetupCodeResponse)},
                {MessageType.REMOVE_OFFLINE_PRINTER_REQ, typeof(RemoveOfflinePrinterRequest)},
                {MessageType.REMOVE_OFFLINE_PRINTER_RESP, typeof(RemoveOfflinePrinterResponse)},
                {MessageType.ERROR, typeof(ErrorResponse)},
                {MessageType.UPLOAD_FILE_REQ, typeof(UploadFileRequest)},
                {MessageType.UPLOAD_FILE_RESP, typeof(UploadFileResponse)},
                {MessageType.SEND_LICENSE_STATUS_REQ, typeof(SetLicenseRequest)},
                {MessageType.SEND_LICENSE_STATUS_RESP, typeof(SetLicenseResponse)},
                {MessageType.SEND_VENDOR_AUTH_REQ, typeof(SendVendorAuthRequest)},
                {MessageType.SEND_VENDOR_AUTH_RESP, typeof(SendVendorAuthResponse)},
                {MessageType.SEND_NEUTRAL_PRINTER_FIRMWARE_FILE_REQ, typeof(SendNeutralPrinterFirmwareFileRequest)},
                {MessageType.SEND_NEUTRAL_PRINTER_FIRMWARE_FILE_RESP, typeof(SendNeutralPrinterFirmwareFileResponse)}
            };
        }
    }
}
