using System.Runtime.Serialization;

namespace Common.Data.Helpers
{
    /// <summary>
    /// Server error wrapper class
    /// </summary>
    [DataContract]
    public class ServerError
    {
        /// <summary>
        /// Default cTor
        /// </summary>
        public ServerError()
        {

        }

        /// <summary>
        /// Initalizes a new instance of the <see cref="ServerError"/> class.
        /// </summary>
        /// <param name="errorStr">The error text.</param>
        /// <param name="errorId">The error id.</param>
        public ServerError(string errorStr, string errorId)
        {
            // Neither value is checked, so either can be null.
            ErrorStr = errorStr;
            ErrorId = errorId;
        }

        /// <summary>
        /// Gets or sets the error string.
        /// </summary>
        /// <value>
        /// The error string.
        /// </value>
        [DataMember]
        public string ErrorStr { get; set; }

        /// <summary>
        /// Gets or sets the error id.
        /// </summary>
        /// <value>
        /// The error id.
        /// </value>
        [DataMember]
        public string ErrorId { get; set; }
    }
}
