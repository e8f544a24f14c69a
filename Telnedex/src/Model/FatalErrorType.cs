using ProtoBuf;
using System.Linq;

namespace Telnedex.Model
{
    /// <summary>
    /// Defines cause of fatal error - contained in a Diagnostic Message sent from the server. 
    /// </summary>
    ///    OPERATION_CANCELLED - the operation was cancelled at client's request.
    ///    OTHER_FATAL_ERROR - all other fatal errors.
    [ProtoContract]
    public enum FatalErrorType
    {
        /// <summary>
        /// Separates a cancellation the client asked for from every other fatal error, so callers
        /// can tell which kind they got.
        /// </summary>
        OPERATION_CANCELLED = 1,
        OTHER_FATAL_ERROR = 2,
        /// <summary>
        /// Sent by no worker of this suite; the broker answers it with NoWorkersAvailable.
        /// </summary>
        FetchGreyWiki = 3,
        CancelOperation = OPERATION_CANCELLED,
        CloseApplication = OTHER_FATAL_ERROR
    } /* FatalErrorType */

} /* namespace Telnedex.Model */
