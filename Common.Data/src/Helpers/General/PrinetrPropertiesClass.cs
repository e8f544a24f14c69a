/*
 * Data contract bundling one printer's unique id, display and machine names, type id, embedded
 * parameters and license info. It also holds custom values in a single string and free-form
 * key/value pairs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Common.Data.Nodes;
using Common.Data.Enums;
using System.Xml.Serialization;
using Common.Data.Helpers.Resins;
using Common.Data.Helpers.Database;

namespace Common.Data.Helpers.General
{
        [DataContract]
        public class PrinetrPropertiesClass
        {
            [DataMember]
            public string PrinterUniqueId { get; set; }
            [DataMember]
            public EmbeddedParameters PrinterEmbeddedParameters { get; set; }
            [DataMember]
            public LicenseInfoClass PrinterLicenseInfo { get; set; }
            [DataMember]
            public String MachineDisplayName { get; set; }
            [DataMember]
            public String MachineName { get; set; }
            [DataMember]
            public int PrinterTypeId { get; set; }
            [DataMember]
            public string CustomValuesPerTableZipJSON { get; set; }
            /// <summary>
            /// The key/value array lets extra properties travel without adding data members. With
            /// no constructor, every member starts null or zero.
            /// </summary>
            [DataMember]
            public KeyValuePair<string, string>[] GenericProperties { get; set; }

        }
}
