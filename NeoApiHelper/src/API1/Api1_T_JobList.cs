using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace NeoApiHelper.API1
{
    /// <summary>
    /// This class describes a set of data that describes the limited information
    /// that the Neo printer keeps about its jobs.
    /// </summary>
    [DataContract]
    public class Api1_T_JobList
    {
        /// <summary>
        /// Each record describes a single (possibly completed) job
        /// </summary>
        [DataMember]
        public Collection<Api1_TD_JobRecord> List { get; set; }

        //
        // Constructors - Serialization interop
        //
        public Api1_T_JobList()
        {
            // Starting from an empty collection means a missing "List" in the JSON leaves List
            // empty rather than null, although an explicit JSON null still sets it to null.
            List = new Collection<Api1_TD_JobRecord>();
        }
    }
}
