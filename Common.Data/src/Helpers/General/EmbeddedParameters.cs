/*
 * Data contract gathering the parameters the embedded side of a printer reports: tray size and
 * offsets, purge and fire periods, head resolution and scan settings, dead-zone parameters,
 * support and resin name lists, and identity strings such as serial code and IP address. Only the
 * two name lists are initialized on construction; every other member keeps its default until set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Common.Data.Helpers.General
{
    [DataContract]
    public class EmbeddedParameters
    {
        public EmbeddedParameters()
        {
            // Supports and Resins start as empty lists, whereas the float arrays and nested
            // objects start null.
            Supports = new System.Collections.Generic.List<String>();
            Resins = new System.Collections.Generic.List<String>();
        }

        [DataMember]
        public bool WcfIsValid { get; set; }
        [DataMember]
        public int TrayRearOffset { get; set; }
        [DataMember]
        public int TrayFrontOffset { get; set; }
        [DataMember]
        public int IEnableModes { get; set; }
        [DataMember]
        public float[] Speed_x { get; set; }
        [DataMember]
        public int TrayYSize { get; set; }
        [DataMember]
        public float[] AverageLayer { get; set; }
        [DataMember]
        public string Version { get; set; }
        [DataMember]
        public string SerialCode { get; set; }
        [DataMember]
        public string PrinterHaspSerial { get; set; }
        [DataMember]
        public int MaxScatter { get; set; }
        /// <summary>
        /// Holds plain name strings, unlike LicenseInfoClass, which carries full resin objects.
        /// </summary>
        [DataMember]
        public List<String> Supports { get; set; }
        [DataMember]
        public List<String> Resins { get; set; }
        [DataMember]
        public byte PlatformType { get; set; }
        [DataMember(Name = "TrayDimensions")]
        public ThreeDimensionsPlatterSize TrayDimensions { get; set; }
        [DataMember]
        public int MachineType { get; set; }
        [DataMember]
        public float Head_dpi { get; set; }
        [DataMember]
        public int YInterlace { get; set; }
        [DataMember]
        public byte YScanMode { get; set; }
        [DataMember]
        public int ShortPurgePeriod { get; set; }
        [DataMember]
        public int LongPurgePeriod { get; set; }
        [DataMember]
        public int ExtraPurgePeriod { get; set; }
        [DataMember]
        public int FireAllPeriod { get; set; }
        /// <summary>
        /// Serialized as "DeadZoneParams", so renaming the DzParams property leaves the wire
        /// contract unchanged, but changing this name breaks it.
        /// </summary>
        [DataMember(Name = "DeadZoneParams")]
        public DeadZoneParams DzParams { get; set; }
        [DataMember]
        public float ModelResolutionY { get; set; }
        [DataMember]
        public float ModelResolutionX { get; set; }
        [DataMember]
        public int NumScatterNozzles { get; set; }
        [DataMember]
        public string EmbeddedIpAddress { get; set; }
    }
}
