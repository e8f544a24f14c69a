/*
 * Data contract carrying a build status message together with a validity flag.
 */
using System.Runtime.Serialization;

namespace Common.Data.Helpers.General
{
    [DataContract]
    public class BuildStatusClass
    {
        public BuildStatusClass()
        {
        }

        [DataMember]
        public bool WcfIsValid { get; set; }
        [DataMember]
        public string BuildStatusMSg { get; set; }
    }
}
