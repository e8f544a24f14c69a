using System.Runtime.Serialization;

namespace NeoApiHelper.API1
{
    /// <summary>
    /// This class describes the result of a operational request, provding
    /// a reason for the outcome.
    /// </summary>
    [DataContract]
    public class Api1_Result
    {
        //
        // Properties
        //
        [DataMember]
        public bool IsSuccess { get; set; }

        /// <summary>
        /// A server error body that omits Reason keeps the default "Unknown" from the parameterless
        /// constructor.
        /// </summary>
        [DataMember]
        public string Reason { get; set; }

        //
        // Constructors - Serialization interop
        //
        public Api1_Result(bool isSuccess, string reason = null)
        {
            IsSuccess = isSuccess;
            // A null reason is replaced by a default picked from isSuccess, so Reason is never
            // null when this constructor is used.
            Reason = reason ?? (isSuccess ? "Success" : "Unknown");
        }

        public Api1_Result()
        {
            IsSuccess = false;
            Reason = "Unknown";
        }
    }
}
