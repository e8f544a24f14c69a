using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace NeoApiHelper.API1
{
    /// <summary>
    /// This class describes which operator level can see the
    /// named status info in the status database.
    /// </summary>
    [DataContract]
    public class Api1_TD_StatusCategory
    {
        /// <summary>
        /// Name of the status category
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Operator level of the status category
        /// </summary>
        [DataMember]
        public string Level { get; set; }

        /// <summary>
        /// Status entries belonging to this category, each with its own level.
        /// </summary>
        [DataMember]
        public Collection<Api1_TD_StatusEntry> Entries { get; set; }

        public Api1_TD_StatusCategory()
        {
            // Entries starts empty, so a category sent without entries enumerates as empty unless
            // the JSON sets it to null.
            Entries = new Collection<Api1_TD_StatusEntry>();
        }
    }
}
