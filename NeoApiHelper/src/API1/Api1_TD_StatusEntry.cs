using System.Runtime.Serialization;

namespace NeoApiHelper.API1
{
    /// <summary>
    /// This class stores information about a particular status entry
    /// of a Neo printer.
    /// 
    /// Example:
    /// 
    /// Category = "Door Sensors", Level = "Operator", Text = "Main service door is open"
    /// 
    /// </summary>
    [DataContract]
    public class Api1_TD_StatusEntry
    {
        /// <summary>
        /// Operator level of the status entry
        /// </summary>
        [DataMember]
        public string Level { get; set; }

        /// <summary>
        /// Status Message Text
        /// </summary>
        [DataMember]
        public string Text { get; set; }

        /// <summary>
        /// ID Code (i.e. "E26.Absolute_Z_Notification (Detail) 
        /// </summary>
        [DataMember]
        public string IdCode { get; set; }

        //
        // Constructors
        //
        public Api1_TD_StatusEntry()
        {
        }

        /// <summary>
        /// Nulls are replaced by empty strings, so entries built here never hold null text;
        /// deserialized entries can.
        /// </summary>
        public Api1_TD_StatusEntry(string idCode, string level, string text)
        {
            IdCode = idCode ?? string.Empty;
            Level = level ?? string.Empty;
            Text = text ?? string.Empty;
        }
    }
}
