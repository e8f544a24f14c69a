/*
 * Sets up the per-message-type validation rules for the printer service's protobuf messages by
 * filling MessageValidationMapper with one predicate per MessageType that takes the message as
 * object and returns whether it is acceptable. There are three kinds of rule. Some accept any
 * non-null message. Some read one string field through dynamic binding and require it to be
 * non-empty. The rest hand the object to this class's Validate methods, which hold the detailed
 * checks. The private constructor in the singleton region is where the whole table is built, so
 * every rule is in place once an instance exists.
 */
using System;
using System.Collections.Generic;
namespace PrinterService.Protobuf
{
    public partial class PrinterServiceMessageValidator : AlveRia.Protobuf.MessageValidator<MessageType>
    {
        #region singleton code

        /// <summary>
        /// Being private, this constructor can only be called from inside the class, so callers
        /// cannot build their own instances. The table is created once per instance here, and
        /// nothing in this constructor changes it afterwards.
        /// </summary>
        private PrinterServiceMessageValidator()
        {
            // The collection initializer calls Add for each pair, so listing the same MessageType
            // twice throws ArgumentException when the constructor runs. Any new message type needs
            // its own entry here to get a rule. In the entries that declare their parameter as
            // dynamic, field names such as printer_id or filename are bound at run time. A
            // misspelled or missing field therefore still compiles, but it throws a
            // RuntimeBinderException the first time that rule sees a non-null message. The m !=
            // null test comes first and && short-circuits, so a null message returns false before
            // any field is read. For example, a HEALTHCHECK_RESP whose healthcheck_data is ""
            // gives false, while "ok" gives true.
            MessageValidationMapper = new Dictionary<MessageType, Func<object, bool>>
            {
                {MessageType.ADD_PRINTER_REQ, m => ValidateAddPrinterRequest(m)},
                {MessageType.ADD_PRINTER_RESP, m => ValidateAddPrinterResponse(m)},
                {MessageType.AUTHENTICATE_PRINTER_REQ, m => ValidateAuthenticateRequest(m)},
                {MessageType.AUTHENTICATE_PRINTER_RESP, m => ValidateAuthenticateResponse(m)},
                {MessageType.GET_PRINTERS_REQ, m => ValidateGetPrintersRequest(m)},
                {MessageType.GET_PRINTERS_RESP, m => ValidateGetPrintersResponse(m)},
                {MessageType.PROTOCOL_VERSION_REQ, m => m != null},
                {MessageType.PROTOCOL_VERSION_RESP, m => ValidateProtocolVersionResponse(m)},
                {MessageType.HEALTHCHECK_REQ, m => m != null},
                {MessageType.HEALTHCHECK_RESP, (dynamic m) => m != null && !string.IsNullOrEmpty(m.healthcheck_data)},
                {MessageType.JOB_LOG_REQ, m => ValidateJobLogRequest(m)},
                {MessageType.JOB_LOG_RESP, m => ValidateJobLogResponse(m)},
                {MessageType.JOB_HISTORY_FILE_REQ, m => ValidateJobDetailedHistoryFileRequest(m)},
                {MessageType.JOB_HISTORY_FILE_RESP, m => ValidateJobDetailedHistoryFileResponse(m)},
                {MessageType.CAMERA_IMAGE_REQ, m => ValidateCameraImageRequest(m)},
                {MessageType.CAMERA_IMAGE_RESP, m => ValidateCameraImageResponse(m)},
                {MessageType.MULTI_CAMERA_IMAGE_REQ, m => ValidateMultiCameraImageRequest(m)},
                {MessageType.MULTI_CAMERA_IMAGE_RESP, m => ValidateMultiCameraImageResponse(m)},
                {MessageType.CHECK_IF_LOCALLY_CONNECTED_REQ, m => ValidateCheckIfLocallyConnectedRequest(m)},
                {MessageType.CHECK_IF_LOCALLY_CONNECTED_RESP, m => ValidateCheckIfLocallyConnectedResponse(m)},
                {MessageType.METRICS_REQ, m => m != null},
                {MessageType.METRICS_RESP, (dynamic m) => m != null && !string.IsNullOrEmpty(m.metrics_data)},
                {MessageType.PRINTER_STATUS_REQ, m => ValidatePrinterStatusRequest(m)},
                {MessageType.PRINTER_STATUS_RESP, m => ValidatePrinterStatusResponse(m)},
                {MessageType.SUBMIT_PRINT_JOB_REQ, m => ValidateSubmitPrintJobRequest(m)},
                {MessageType.SUBMIT_PRINT_JOB_RESP, m => ValidateSubmitPrintJobResponse(m)},
                {MessageType.REORDER_PRINTER_QUEUE_REQ, m => m != null},
                {MessageType.REORDER_PRINTER_QUEUE_RESP, m => m != null},
                {MessageType.DELETE_QUEUED_JOB_REQ, m => m != null},
                {MessageType.DELETE_QUEUED_JOB_RESP, m => m != null},
                {MessageType.THREADS_REQ, m => m != null},
                {MessageType.THREADS_RESP, (dynamic m) => m != null && !string.IsNullOrEmpty(m.threads)},
                {MessageType.SEND_FIRMWARE_FILE_REQ, m => ValidateSendFirmwareFileRequest(m)},
                {MessageType.SEND_FIRMWARE_FILE_RESP, m => ValidateSendFirmwareFileResponse(m)},
                {MessageType.GET_CONFIG_REQ, (dynamic m) => m != null && !string.IsNullOrEmpty(m.printer_id)},
                {MessageType.GET_CONFIG_RESP, (dynamic m) => m != null && !string.IsNullOrEmpty(m.filename)},
                {MessageType.GET_STATUS_FILE_REQ, (dynamic m) => m != null && !string.IsNullOrEmpty(m.printer_id)},
                {MessageType.GET_STATUS_FILE_RESP, (dynamic m) => m != null && !string.IsNullOrEmpty(m.filename)},
                {MessageType.DUMP_STATS_REQ, m => m != null},
                {MessageType.DUMP_STATS_RESP, (dynamic m) => m != null && !string.IsNullOrEmpty(m.stats_data)},
                {MessageType.PRINTER_HISTORY_REQ, m => ValidatePrintHistoryRequest(m)},
                {MessageType.PRINTER_HISTORY_RESP, m => ValidatePrintHistoryResponse(m)},
                {MessageType.JOB_IMAGE_REQ, m => ValidateJobImageRequest(m)},
                {MessageType.JOB_IMAGE_RESP, m => ValidateJobImageResponse(m)},
                {MessageType.PAUSE_JOB_REQ, m => m != null},
                {MessageType.PAUSE_JOB_RESP, m => m != null},
                {MessageType.RESUME_JOB_REQ, m => m != null},
                {MessageType.RESUME_JOB_RESP, m => m != null},
                {MessageType.RESTART_JOB_REQ, m => m != null},
                {MessageType.RESTART_JOB_RESP, m => m != null},
                {MessageType.ERROR, m => ValidateError(m)},
                {MessageType.SUPPORT_FILES_REQ, (dynamic m) => m != null && !string.IsNullOrEmpty(m.printer_id)},
                {MessageType.SUPPORT_FILES_RESP, (dynamic m) => m != null && !string.IsNullOrEmpty(m.filename)},
                {MessageType.CLEAR_QUEUE_REQ, (dynamic m) => m != null && !string.IsNullOrEmpty(m.printer_id)},
                {MessageType.CLEAR_QUEUE_RESP, m => m != null},
                {MessageType.GET_SANITIZED_LOGS_REQ, (dynamic m) => m != null && !string.IsNullOrEmpty(m.printer_id)},
                {MessageType.GET_SANITIZED_LOGS_RESP, m => m != null},
                {MessageType.RESCHEDULE_JOB_START_REQ, m => m != null},
                {MessageType.RESCHEDULE_JOB_START_RESP, m => m != null},
                {MessageType.GET_VERSION_REQ, m => m != null},
                {MessageType.GET_VERSION_RESP, m => m != null},
                {MessageType.PAUSE_PRINTER_REQ, m => m != null},
                {MessageType.PAUSE_PRINTER_RESP, m => m != null},
                {MessageType.DELETE_JOB_HISTORY_REQ, m => m != null},
                {MessageType.DELETE_JOB_HISTORY_RESP, m => m != null},
                {MessageType.STAND_BY_MODE_REQ, m => m != null},
                {MessageType.STAND_BY_MODE_RESP, m => m != null},
                {MessageType.SEND_LICENSE_FILE_REQ, m => ValidateSendLicenseFileRequest(m)},
                {MessageType.SEND_LICENSE_FILE_RESP, m => ValidateSendLicenseFileResponse(m)},
                {MessageType.SEND_SETUP_CODE_REQ, m => ValidateSendSetupCodeRequest(m)},
                {MessageType.SEND_SETUP_CODE_RESP, m => ValidateSendSetupCodeResponse(m)},
                {MessageType.REMOVE_OFFLINE_PRINTER_REQ, (dynamic m) => m != null && !string.IsNullOrEmpty(m.printer_id)},
                {MessageType.REMOVE_OFFLINE_PRINTER_RESP, m => m != null},
                {MessageType.UPLOAD_FILE_REQ, m => m != null},
                {MessageType.UPLOAD_FILE_RESP, m => m != null},
                {MessageType.SEND_LICENSE_STATUS_REQ, m => m != null},
                {MessageType.SEND_LICENSE_STATUS_RESP, m => m != null},
                {MessageType.SEND_VENDOR_AUTH_REQ, m => m != null},
                {MessageType.SEND_VENDOR_AUTH_RESP, m => m != null},
                {MessageType.SEND_NEUTRAL_PRINTER_FIRMWARE_FILE_REQ, m => ValidateSendNeutralPrinterFirmwareFileRequest(m)},
                {MessageType.SEND_NEUTRAL_PRINTER_FIRMWARE_FILE_RESP, m => m != null}
            };
        }
        #endregion
    }
}
