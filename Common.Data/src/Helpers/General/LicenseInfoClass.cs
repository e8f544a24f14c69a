/*
 * Data contract for what a license grants: an enable-modes value, the available material and
 * support resins as full resin objects, and an API version. Its lists start null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Common.Data.Helpers.Resins;

namespace Common.Data.Helpers.General
{
    [DataContract]
    public class LicenseInfoClass
    {
        public LicenseInfoClass()
        {
        }

        [DataMember]
        public int EmbeddedEnableModes { get; set; }
        [DataMember]
        public List<MaterialResin> AvailableResins { get; set; }
        [DataMember]
        public List<SupportResin> AvailableSupports { get; set; }
        [DataMember]
        public string ApiVersion { get; set; }
    }
}
