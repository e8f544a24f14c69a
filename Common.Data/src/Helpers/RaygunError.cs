using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Common.Data.Helpers
{
    /// <summary>
    /// Server raygun error wrapper class
    /// Contains additional fileds to wrap all error released from server and JM
    /// </summary>
    [DataContract]
    public class RaygunError : ServerError
    {
        //This string is being sent from Watchdog when it detects Javmngr was gone
        public const string ErrFromWatchdogPrefix = "/JM_restart_";

        //This string is being sent from Watchdog when it detects javamngr was gone
        public const string RestartFromWatchdog = "JM_ProcessGone";

        //This string is being sent from Watchdog when it Javamngr failed to ping
        public const string IsNotAliveFromWatchdog = "JM_ProcessNotPingable";

        /// <summary>
        /// A static member which holds the crash reason of the JM crash
        /// </summary>
        public static RaygunError PreviousCrash = null;
        /// <summary>
        /// Default cTor
        /// </summary>
        public RaygunError()
            :base()
        {

        }

        /// <summary>
        /// Initalizes a new instance of the <see cref="RaygunError"/> class.
        /// </summary>
        /// <param name="errorStr">The error text.</param>
        /// <param name="errorId">The error id.</param>
        public RaygunError(string errorStr, string errorId)
            : base(errorStr, errorId)
        {

        }

        /// <summary>
        /// Gets or sets the inner exception.
        /// </summary>
        /// <value>
        /// The inner exception.
        /// </value>
        [DataMember]
        public Exception InnerException{ get; set; }
    }
}
