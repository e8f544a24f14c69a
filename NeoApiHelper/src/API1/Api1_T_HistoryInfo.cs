using System;
using System.Runtime.Serialization;

namespace NeoApiHelper.API1
{
    /// <summary>
    /// This class describes the overall state of the history records the
    /// Neo printer has, and is storing.
    /// </summary>
    [DataContract]
    public class Api1_T_HistoryInfo
    {
        /// <summary>
        /// The earliest slice of time (year-month in YYYY-MM format) that has job records in it
        /// </summary>
        [DataMember]
        public string OldestMonth { get; set; }

        /// <summary>
        /// JobId of the earliest job stored in history
        /// </summary>
        [DataMember]
        public int OldestJobId { get; set; }

        /// <summary>
        /// JobId of the latest/newest job stored in history
        /// </summary>
        [DataMember]
        public int LatestJobId { get; set; }

        /// <summary>
        /// StartTime of latest/newest job (UTC time)
        /// </summary>
        [DataMember]
        public DateTimeOffset? LatestJobStartTime { get; set; }

        /// <summary>
        /// EndTime of latest/newest job (UTC time)
        /// </summary>
        [DataMember]
        public DateTimeOffset? LatestJobEndTime { get; set; }

        //
        // Constructors - Serialization interop
        //
        public Api1_T_HistoryInfo()
        {
        }
    }
}
