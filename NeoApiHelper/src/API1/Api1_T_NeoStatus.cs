using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace NeoApiHelper.API1
{
    /// <summary>
    /// This class stores information about the general operating status
    /// of a Neo printer.
    /// </summary>
    [DataContract]
    public class Api1_T_NeoStatus
    {
        /// <summary>
        /// True if this Neo appears to be operating normally and without any problems
        /// </summary>
        [DataMember]
        public bool IsOkay { get; set; }

        /// <summary>
        /// True if this Neo is busy and cannot do anything new at the moment (i.e. it is printing a job, executing maintenance, or handling another user's request)
        /// </summary>
        [DataMember]
        public bool IsBusy { get; set; }

        /// <summary>
        /// Neo's latest activity text summary (maximum very long)
        /// </summary>
        [DataMember]
        public string Activity { get; set; }

        /// <summary>
        /// Neo's latest activity text detail (details on summary, maximum very long)
        /// </summary>
        [DataMember]
        public string ActivityDetail { get; set; }

        /// <summary>
        /// Check for whether Neo's door pin is open (normally true during print/sweep/displace activity)
        /// </summary>
        [DataMember]
        public bool IsDoorOpen { get; set; }

        /// <summary>
        /// Check for physical switch on Neo's rear-panel called "Engineer Key"
        /// </summary>
        [DataMember]
        public bool IsEngineerKey { get; set; }

        /// <summary>
        /// Check whether Neo's UPS subsystem is active (often means the wall power has been cut!)
        /// </summary>
        [DataMember]
        public bool IsUpsEnabled { get; set; }

        /// <summary>
        /// Text description of currently-selected operator user level
        /// </summary>
        [DataMember]
        public string OperatorLevel { get; set; }

        /// <summary>
        /// Check for whether operator's presence has been recently seen (by key-switch, motion, or UI interaction)
        /// </summary>
        [DataMember]
        public bool IsOperatorPresent { get; set; }

        /// <summary>
        /// Time-stamp for the last possible time since someone had recently been seen
        /// </summary>
        [DataMember]
        public DateTimeOffset? OperatorLastActive { get; set; }

        /// <summary>
        /// Elapsed interval since last time Opertor was present
        /// </summary>
        [DataMember]
        public TimeSpan OperatorInactiveAge { get; set; }

        /// <summary>
        /// Each category groups status entries together with the operator level that can see them.
        /// </summary>
        [DataMember]
        public Collection<Api1_TD_StatusCategory> Categories { get; set; }

        /// <summary>
        /// Constructor for minimal zero / empty data structure
        /// </summary>
        public Api1_T_NeoStatus()
        {
            // Starting text fields at empty means a JSON body that omits them leaves them empty
            // rather than null; an explicit JSON null still overrides this.
            Activity = String.Empty;
            ActivityDetail = String.Empty;
            OperatorLevel = String.Empty;
            // An empty collection lets callers enumerate Categories without a null check when the
            // field is absent.
            Categories = new Collection<Api1_TD_StatusCategory>();
        }
    }
}
