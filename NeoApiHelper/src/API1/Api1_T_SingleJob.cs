using System.Runtime.Serialization;

namespace NeoApiHelper.API1
{
    /// <summary>
    /// This class describes a set of data that describes the limited information
    /// that the Neo printer keeps about a single job.
    /// </summary>
    [DataContract]
    public class Api1_T_SingleJob
    {
        /// <summary>
        /// Use the job value when it is not null
        /// </summary>
        [DataMember]
        public Api1_TD_JobRecord Job { get; set; }

        //
        // Constructors - Serialization interop
        //
        public Api1_T_SingleJob()
        {
        }
    }
}
