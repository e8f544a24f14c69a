using ProtoBuf;

namespace Telnedex.Model
{
    /// <summary>
    /// Define the error code for general errors
    /// </summary>
    /// This is used within FatalError that is returned to the server as part of the 
    /// ErrorRes if and ERROR response type is returned.
    [ProtoContract]
    public enum ErrorCode
    {
        /// <summary>
        /// Carried in FatalError inside ErrorRes. Numbering starts at 1, so zero is not a valid
        /// code.
        /// </summary>
        UNKNOWN_ERROR = 1,
        GENERAL = 2,
        INVALID_PROTOBUF_REQUEST = 3,
        INVALID_PROTOBUF_RESPONSE = 4,
        INVALID_OPERATION = 5,
        INVALID_RECOVERABLE = 6,
        /// <summary>
        /// Sent when the client asked for cancellation, as opposed to a failure.
        /// </summary>
        CANCELLED = 7,
        FAILED_REQUEST = 8,
        INTERRUPTED_SESSION = 9,
        NOT_INSTALLED_PRINTER_TYPE = 10,
        NOT_SUPPORTED_PARAMETERS_COMBINATION = 11,
        PROGRAM_DATA_ACCESS_ERROR = 12,
        FATAL_ERROR = 13,

        // Names the build service and its broker use, same values.
        GeneralErr = GENERAL,
        FatalErr = FATAL_ERROR,
        FatalError = FATAL_ERROR,
        PrinterTypeNotInstalled = NOT_INSTALLED_PRINTER_TYPE,
        NotSupportedParamCombo = NOT_SUPPORTED_PARAMETERS_COMBINATION,
        ProgramDataAccessErr = PROGRAM_DATA_ACCESS_ERROR,
        GenCmbInputErr = INVALID_OPERATION,
        Unsupported = INVALID_OPERATION,
        GenCmbRecoverableErr = INVALID_RECOVERABLE,
        GenCmbStoppedErr = CANCELLED,
        NoWorkersAvailable = FAILED_REQUEST
    } /* ErrorCode */

} /* namespace Telnedex.Model */
