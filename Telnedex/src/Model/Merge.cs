/*
 * Protocol Buffers contracts for two jobs that take the same kind of input: merging cmbs, which
 * answers with a CmbInfo and diagnostics, and exporting simulation data, which answers with an
 * output file name. Both requests carry a printer type, a list of PlacementInfo, a gutter, output
 * version numbers, an optional purge part, z pauses and a block of job metadata strings and flags.
 * SimulationInfo is nested in the export request as its last tag. Optional scalars keep a nullable
 * backing field plus ShouldSerialize and Reset methods, so a field counts as sent only once a
 * value has been assigned to it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO.Compression;

using ProtoBuf;
using System.ComponentModel;

namespace Telnedex.Model 
{
    [ProtoContract()]
    public class MergeCmbsRequest : IExtensible {
      private IExtension __pbn__extensionData;
      /// <summary>
      /// Keeps fields with undeclared tags so they are written back out unchanged; the store is
      /// created lazily, only when createIfMissing is true.
      /// </summary>
      IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

      [ProtoMember(1)]
      [DefaultValue(Telnedex.Model.PrinterType.bst1230)]
      public Telnedex.Model.PrinterType printerType
      {
          // When unset this reads the PrinterType member whose numeric value is 0, which is what
          // GetValueOrDefault gives for an enum; the DefaultValue attribute separately names
          // bst1230.
          get { return __pbn__printerType.GetValueOrDefault(); }
          set { __pbn__printerType = value; }
      }
      /// <summary>
      /// protobuf-net calls ShouldSerialize methods by name to decide whether to write a tag. Reset
      /// methods put the backing field back to null, so the field is omitted again. The same
      /// pairing repeats for every optional scalar below.
      /// </summary>
      public bool ShouldSerializeprinterType() => __pbn__printerType != null;
      public void ResetprinterType() => __pbn__printerType = null;
      private Telnedex.Model.PrinterType? __pbn__printerType;

      [ProtoMember(2)]
      public List<Telnedex.Model.PlacementInfo> placementInfos { get; } = new List<Telnedex.Model.PlacementInfo>();

      [ProtoMember(3)]

      public double partGutter
      {
          get { return __pbn__partGutter.GetValueOrDefault(); }
          set { __pbn__partGutter = value; }
      }
      public bool ShouldSerializepartGutter() => __pbn__partGutter != null;
      public void ResetpartGutter() => __pbn__partGutter = null;
      /// <summary>
      /// Unset and an assigned 0.0 both read as 0 through the property; only
      /// ShouldSerializepartGutter tells them apart.
      /// </summary>
      private double? __pbn__partGutter;

      [ProtoMember(4)]
      [DefaultValue("")]
      public string outputFilename
      {
          // Null is mapped to an empty string, so readers get "" instead of null when no name was
          // set.
          get { return __pbn__outputFilename ?? ""; }
          set { __pbn__outputFilename = value; }
      }
      public bool ShouldSerializeoutputFilename() => __pbn__outputFilename != null;
      public void ResetoutputFilename() => __pbn__outputFilename = null;
      private string __pbn__outputFilename;

      [ProtoMember(5)]
      public int outputMajorVersion
      {
          // The version is carried as two separate int tags; an unset pair reads as 0 and 0.
          get { return __pbn__outputMajorVersion.GetValueOrDefault(); }
          set { __pbn__outputMajorVersion = value; }
      }
      public bool ShouldSerializeoutputMajorVersion() => __pbn__outputMajorVersion != null;
      public void ResetoutputMajorVersion() => __pbn__outputMajorVersion = null;
      private int? __pbn__outputMajorVersion;

      [ProtoMember(6)]
      public int outputMinorVersion
      {
          get { return __pbn__outputMinorVersion.GetValueOrDefault(); }
          set { __pbn__outputMinorVersion = value; }
      }
      public bool ShouldSerializeoutputMinorVersion() => __pbn__outputMinorVersion != null;
      public void ResetoutputMinorVersion() => __pbn__outputMinorVersion = null;
      private int? __pbn__outputMinorVersion;

      [ProtoMember(7)]
      public Telnedex.Model.PlacementInfo purgePartInfo { get; set; }

      [ProtoMember(8)]
      public Telnedex.Model.DataUrl imageData { get; set; }

      [ProtoMember(9)]
      public Int32Array  zPauses { get; set; }

    [ProtoMember(10)]
    public bool confidential
    {
        get { return __pbn__confidential.GetValueOrDefault(); }
        set { __pbn__confidential = value; }
    }
    public bool ShouldSerializeconfidential() => __pbn__confidential != null;
    public void Resetconfidential() => __pbn__confidential = null;
    /// <summary>
    /// Kept as bool? so that false sent on purpose is distinguishable from no value on the wire.
    /// </summary>
    private bool? __pbn__confidential;

    [ProtoMember(11)]
    [DefaultValue("")]
    public string userid
    {
        get { return __pbn__userid ?? ""; }
        set { __pbn__userid = value; }
    }
    public bool ShouldSerializeuserid() => __pbn__userid != null;
    public void Resetuserid() => __pbn__userid = null;
    /// <summary>
    /// Like the other strings here, setting null has the same effect as Resetuserid.
    /// </summary>
    private string __pbn__userid;
    [ProtoMember(12)]
    public bool cmbLock
    {
        get { return __pbn__cmbLock.GetValueOrDefault(); }
        set { __pbn__cmbLock = value; }
    }
    public bool ShouldSerializecmbLock() => __pbn__cmbLock != null;
    public void ResetcmbLock() => __pbn__cmbLock = null;
    /// <summary>
    /// Unset reads false, the same as an explicit false.
    /// </summary>
    private bool? __pbn__cmbLock;

        [ProtoMember(13)]
        [DefaultValue("")]
        public string controllerVersion
        {
            get { return __pbn__controllerVersion ?? ""; }
            set { __pbn__controllerVersion = value; }
        }
        public bool ShouldSerializecontrollerVersion() => __pbn__controllerVersion != null;
        public void ResetcontrollerVersion() => __pbn__controllerVersion = null;
        /// <summary>
        /// The getter turns a null string into "", so the version can be compared without a null
        /// check.
        /// </summary>
        private string __pbn__controllerVersion;

        [ProtoMember(14)]
        [DefaultValue("")]
        public string modelerSerialNumber
        {
            get { return __pbn__modelerSerialNumber ?? ""; }
            set { __pbn__modelerSerialNumber = value; }
        }
        public bool ShouldSerializemodelerSerialNumber() => __pbn__modelerSerialNumber != null;
        public void ResetmodelerSerialNumber() => __pbn__modelerSerialNumber = null;
        private string __pbn__modelerSerialNumber;

        [ProtoMember(15)]
        [DefaultValue(false)]
        public bool variableWidth
        {
            get { return __pbn__variableWidth.GetValueOrDefault(); }
            // DefaultValue(false) agrees with what GetValueOrDefault returns when the field is
            // unset.
            set { __pbn__variableWidth = value; }
        }
        public bool ShouldSerializevariableWidth() => __pbn__variableWidth != null;
        public void ResetvariableWidth() => __pbn__variableWidth = null;
        private bool? __pbn__variableWidth;

        [ProtoMember(16)]
        [DefaultValue("")]
        public string sessionID
        {
            get { return __pbn__sessionID ?? ""; }
            set { __pbn__sessionID = value; }
        }
        public bool ShouldSerializesessionID() => __pbn__sessionID != null;
        public void ResetsessionID() => __pbn__sessionID = null;
        /// <summary>
        /// Tag 16 is the last one MergeCmbsRequest declares; a new field needs a tag number not
        /// used above.
        /// </summary>
        private string __pbn__sessionID;
}

    [ProtoContract()]
    public class MergeCmbsResponse : IExtensible {
      private IExtension __pbn__extensionData;
      IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

      [ProtoMember(3)]

        public Telnedex.Model.CmbInfo cmbInfo { get; set; }

      [ProtoMember(4)]
        public List<Telnedex.Model.DiagnosticInfo> diagnostic_info { get; } = new List<Telnedex.Model.DiagnosticInfo>();

    }


    /// <summary>
    /// Carried as tag 14 of ExportSimulationDataRequest. All four fields are optional and stored as
    /// given; units and buildMode are plain strings with no check on their content.
    /// </summary>
    [ProtoContract()]
    public class SimulationInfo : IExtensible
        {
            private IExtension __pbn__extensionData;
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
                => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

            [ProtoMember(1)]
            public double segmentLength
            {
                get { return __pbn__segmentLength.GetValueOrDefault(); }
                set { __pbn__segmentLength = value; }
            }
            public bool ShouldSerializesegmentLength() => __pbn__segmentLength != null;
            public void ResetsegmentLength() => __pbn__segmentLength = null;
            /// <summary>
            /// Unset and an assigned 0 both read as 0.0; ShouldSerializesegmentLength tells them
            /// apart.
            /// </summary>
            private double? __pbn__segmentLength;

            [ProtoMember(2)]
            [DefaultValue("")]
            public string units
            {
                get { return __pbn__units ?? ""; }
                set { __pbn__units = value; }
            }
            public bool ShouldSerializeunits() => __pbn__units != null;
            public void Resetunits() => __pbn__units = null;
            private string __pbn__units;

            [ProtoMember(3)]
            [DefaultValue("")]
            public string buildMode
            {
                get { return __pbn__buildMode ?? ""; }
                set { __pbn__buildMode = value; }
            }
            public bool ShouldSerializebuildMode() => __pbn__buildMode != null;
            public void ResetbuildMode() => __pbn__buildMode = null;
            private string __pbn__buildMode;

            [ProtoMember(4)]
            [DefaultValue("")]
            public string outputFile
            {
                get { return __pbn__outputFile ?? ""; }
                set { __pbn__outputFile = value; }
            }
            public bool ShouldSerializeoutputFile() => __pbn__outputFile != null;
            public void ResetoutputFile() => __pbn__outputFile = null;
            private string __pbn__outputFile;

    }

    /// <summary>
    /// Same fields as MergeCmbsRequest minus outputFilename, imageData and sessionID, plus
    /// simulationInfo. The tag numbers match only through tag 3: from outputMajorVersion on they
    /// are shifted, so bytes written for one request cannot be read as the other.
    /// </summary>
    [ProtoContract()]
    public class ExportSimulationDataRequest : IExtensible {
      private IExtension __pbn__extensionData;
      IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

      [ProtoMember(1)]
      [DefaultValue(Telnedex.Model.PrinterType.bst1230)]
      public Telnedex.Model.PrinterType printerType
      {
          get { return __pbn__printerType.GetValueOrDefault(); }
          set { __pbn__printerType = value; }
      }
      public bool ShouldSerializeprinterType() => __pbn__printerType != null;
      public void ResetprinterType() => __pbn__printerType = null;
      private Telnedex.Model.PrinterType? __pbn__printerType;

      [ProtoMember(2)]
      public List<Telnedex.Model.PlacementInfo> placementInfos { get; } = new List<Telnedex.Model.PlacementInfo>();

      [ProtoMember(3)]

      public double partGutter
      {
          get { return __pbn__partGutter.GetValueOrDefault(); }
          set { __pbn__partGutter = value; }
      }
      public bool ShouldSerializepartGutter() => __pbn__partGutter != null;
      public void ResetpartGutter() => __pbn__partGutter = null;
      private double? __pbn__partGutter;

      /// <summary>
      /// Tag 4 here, where MergeCmbsRequest uses tag 5 for the same field.
      /// </summary>
      [ProtoMember(4)]
      public int outputMajorVersion
      {
          get { return __pbn__outputMajorVersion.GetValueOrDefault(); }
          set { __pbn__outputMajorVersion = value; }
      }
      public bool ShouldSerializeoutputMajorVersion() => __pbn__outputMajorVersion != null;
      public void ResetoutputMajorVersion() => __pbn__outputMajorVersion = null;
      private int? __pbn__outputMajorVersion;

      [ProtoMember(5)]
      public int outputMinorVersion
      {
          get { return __pbn__outputMinorVersion.GetValueOrDefault(); }
          set { __pbn__outputMinorVersion = value; }
      }
      public bool ShouldSerializeoutputMinorVersion() => __pbn__outputMinorVersion != null;
      public void ResetoutputMinorVersion() => __pbn__outputMinorVersion = null;
      private int? __pbn__outputMinorVersion;

      [ProtoMember(6)]
      public Telnedex.Model.PlacementInfo purgePartInfo { get; set; }

      /// <summary>
      /// Tag 7 here, tag 9 in MergeCmbsRequest.
      /// </summary>
      [ProtoMember(7)]
      public Int32Array  zPauses { get; set; }

    [ProtoMember(8)]
    public bool confidential
    {
        get { return __pbn__confidential.GetValueOrDefault(); }
        set { __pbn__confidential = value; }
    }
    public bool ShouldSerializeconfidential() => __pbn__confidential != null;
    public void Resetconfidential() => __pbn__confidential = null;
    private bool? __pbn__confidential;

    [ProtoMember(9)]
    [DefaultValue("")]
    public string userid
    {
        get { return __pbn__userid ?? ""; }
        set { __pbn__userid = value; }
    }
    public bool ShouldSerializeuserid() => __pbn__userid != null;
    public void Resetuserid() => __pbn__userid = null;
    private string __pbn__userid;
    [ProtoMember(10)]
    public bool cmbLock
    {
        get { return __pbn__cmbLock.GetValueOrDefault(); }
        set { __pbn__cmbLock = value; }
    }
    public bool ShouldSerializecmbLock() => __pbn__cmbLock != null;
    public void ResetcmbLock() => __pbn__cmbLock = null;
    private bool? __pbn__cmbLock;

        [ProtoMember(11)]
        [DefaultValue("")]
        public string controllerVersion
        {
            get { return __pbn__controllerVersion ?? ""; }
            set { __pbn__controllerVersion = value; }
        }
        public bool ShouldSerializecontrollerVersion() => __pbn__controllerVersion != null;
        public void ResetcontrollerVersion() => __pbn__controllerVersion = null;
        private string __pbn__controllerVersion;

        [ProtoMember(12)]
        [DefaultValue("")]
        public string modelerSerialNumber
        {
            get { return __pbn__modelerSerialNumber ?? ""; }
            set { __pbn__modelerSerialNumber = value; }
        }
        public bool ShouldSerializemodelerSerialNumber() => __pbn__modelerSerialNumber != null;
        public void ResetmodelerSerialNumber() => __pbn__modelerSerialNumber = null;
        private string __pbn__modelerSerialNumber;

        [ProtoMember(13)]
        [DefaultValue(false)]
        public bool variableWidth
        {
            get { return __pbn__variableWidth.GetValueOrDefault(); }
            set { __pbn__variableWidth = value; }
        }
        public bool ShouldSerializevariableWidth() => __pbn__variableWidth != null;
        public void ResetvariableWidth() => __pbn__variableWidth = null;
        private bool? __pbn__variableWidth;

        /// <summary>
        /// A null SimulationInfo is not written, so the request is then sent without simulation
        /// settings.
        /// </summary>
        [ProtoMember(14)]
        public Telnedex.Model.SimulationInfo simulationInfo { get; set; }

    }

    [ProtoContract()]
    public class ExportSimulationDataResponse : IExtensible {
      private IExtension __pbn__extensionData;
      IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

      [ProtoMember(1)]
      [DefaultValue("")]
      public string outputFile
      {
          // Null is returned as "", so a response that carries no file name reads as empty.
          get { return __pbn__outputFile ?? ""; }
          set { __pbn__outputFile = value; }
      }
      public bool ShouldSerializeoutputFile() => __pbn__outputFile != null;
      public void ResetoutputFile() => __pbn__outputFile = null;
      private string __pbn__outputFile;

    }


}
