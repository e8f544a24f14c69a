/*
 * Declares the protocol buffer messages that protobuf-net reads and writes, mostly as request and
 * response pairs for operations such as version queries, health checks, cancellation, printer
 * time, STL merging and auto-orientation. Each optional scalar is stored in a nullable or
 * null-able private field, so "never set" differs from "set to the default value". A
 * ShouldSerializeX and ResetX pair exposes that presence. Repeated fields are get-only lists that
 * are created with the object. Every class keeps unknown incoming fields in a private extension
 * field, reached only through IExtensible, so they are written back out unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

// This is a C# interface for protobuf format

namespace Telnedex.Model
{
    /// <summary>
    /// Request carrying a printer type, the placements to check and a gutter value; the matching
    /// response reports conflicting placement pairs.
    /// </summary>
    [ProtoContract]
    public class ValidateSilhouettesRequest : IExtensible
    {
        /// <summary>
        /// Starts null and is filled only when the serializer asks for it with createIfMissing set,
        /// so messages without unknown fields allocate nothing extra.
        /// </summary>
        private IExtension __pbn__extensionData;
        /// <summary>
        /// Null means the field was neither set nor read from the wire; any assigned value,
        /// including the enum's zero member, counts as present.
        /// </summary>
        private PrinterType? __pbn__printerType;
        private double? __pbn__partGutter;

        /// <summary>
        /// protobuf-net calls this while reading to store fields whose numbers this contract does
        /// not declare, and while writing to emit them again; with createIfMissing false it returns
        /// whatever is stored, possibly null.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// When unset, the getter returns default(PrinterType), the enum member whose numeric value
        /// is 0; the attribute only names a member for the declared default.
        /// </summary>
        [ProtoMember(1), DefaultValue(PrinterType.bst1230)]
        public PrinterType printerType
        {
            get { return __pbn__printerType.GetValueOrDefault(); }
            set { __pbn__printerType = value; }
        }
        /// <summary>
        /// protobuf-net checks this to decide whether to write field 1. For example, after
        /// printerType is assigned it returns true even if the value equals the default, and after
        /// ResetprinterType it returns false.
        /// </summary>
        public bool ShouldSerializeprinterType() { return __pbn__printerType.HasValue; }
        /// <summary>
        /// Clears presence rather than assigning a value, so the property then reads as the zero
        /// value and is left out of the next serialization.
        /// </summary>
        public void ResetprinterType() { __pbn__printerType = null; }

        /// <summary>
        /// The list exists from construction and cannot be replaced, so callers add items instead
        /// of assigning; the serializer fills this same list when reading, and a null check is
        /// never needed.
        /// </summary>
        [ProtoMember(2)]
        public List<PlacementInfo> placementInfos { get; } = new List<PlacementInfo>();

        /// <summary>
        /// Same presence scheme as printerType. For example, partGutter = 0.0 makes
        /// ShouldSerializepartGutter true and writes field 3 as 0.0, while a fresh object reads 0.0
        /// but writes nothing.
        /// </summary>
        [ProtoMember(3)]
        public double partGutter
        {
            get { return __pbn__partGutter.GetValueOrDefault(); }
            set { __pbn__partGutter = value; }
        }
        public bool ShouldSerializepartGutter() { return __pbn__partGutter.HasValue; }
        public void ResetpartGutter() { __pbn__partGutter = null; }
    }

    /// <summary>
    /// Holds only a repeated field, so an empty list serializes to an empty message.
    /// </summary>
    [ProtoContract]
    public class ValidateSilhouettesResponse : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1)]
        public List<PlacementTuple> conflictingPlacements { get; } = new List<PlacementTuple>();
    }

    /// <summary>
    /// Has no declared fields; it serializes to zero bytes unless extension data was kept from an
    /// earlier read.
    /// </summary>
    [ProtoContract]
    public class GetVersionRequest : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }
    }

    [ProtoContract]
    public class GetVersionResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        private string __pbn__version;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// The getter maps null to "", so callers never see null. Assigning null through the setter
        /// has the same effect as Resetversion.
        /// </summary>
        [ProtoMember(1), DefaultValue("")]
        public string version
        {
            get { return __pbn__version ?? ""; }
            set { __pbn__version = value; }
        }
        /// <summary>
        /// Presence is tested on the backing field, not the returned text. An explicit "" is
        /// therefore written as an empty string, while an unset value is omitted.
        /// </summary>
        public bool ShouldSerializeversion() { return __pbn__version != null; }
        public void Resetversion() { __pbn__version = null; }
    }

    [ProtoContract]
    public class GetInsightVersionRequest : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }
    }

    [ProtoContract]
    public class GetInsightVersionResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        private string __pbn__insightVersion;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1), DefaultValue("")]
        public string insightVersion
        {
            get { return __pbn__insightVersion ?? ""; }
            set { __pbn__insightVersion = value; }
        }
        public bool ShouldSerializeinsightVersion() { return __pbn__insightVersion != null; }
        public void ResetinsightVersion() { __pbn__insightVersion = null; }
    }

    /// <summary>
    /// Combines an optional flag with an optional session text; each keeps its own presence state.
    /// </summary>
    [ProtoContract]
    public class HealthCheckRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        private bool? __pbn__run_all;
        private string __pbn__sessionID;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Assigning false still marks the flag present, so field 1 is written as false; after
        /// Resetrun_all it is left off the wire and reads false.
        /// </summary>
        [ProtoMember(1)]
        public bool run_all
        {
            get { return __pbn__run_all.GetValueOrDefault(); }
            set { __pbn__run_all = value; }
        }
        public bool ShouldSerializerun_all() { return __pbn__run_all.HasValue; }
        public void Resetrun_all() { __pbn__run_all = null; }

        [ProtoMember(2), DefaultValue("")]
        public string sessionID
        {
            get { return __pbn__sessionID ?? ""; }
            set { __pbn__sessionID = value; }
        }
        public bool ShouldSerializesessionID() { return __pbn__sessionID != null; }
        public void ResetsessionID() { __pbn__sessionID = null; }
    }

    [ProtoContract]
    public class HealthCheckResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        private string __pbn__healthcheck_data;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1), DefaultValue("")]
        public string healthcheck_data
        {
            get { return __pbn__healthcheck_data ?? ""; }
            set { __pbn__healthcheck_data = value; }
        }
        public bool ShouldSerializehealthcheck_data() { return __pbn__healthcheck_data != null; }
        public void Resethealthcheck_data() { __pbn__healthcheck_data = null; }
    }

    /// <summary>
    /// Request listing identifiers as repeated strings; duplicates and empty strings are kept as
    /// given, since the list does no checking.
    /// </summary>
    [ProtoContract]
    public class CancelOperationRequest : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1)]
        public List<string> requestIDs { get; } = new List<string>();
    }

    /// <summary>
    /// Two independent repeated fields; nothing in this class relates their contents to each other
    /// or to the request's list.
    /// </summary>
    [ProtoContract]
    public class CancelOperationResponse : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1)]
        public List<string> cancelledIDs { get; } = new List<string>();

        [ProtoMember(2)]
        public List<string> notFoundIDs { get; } = new List<string>();
    }

    [ProtoContract]
    public class SetTclLogRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        private string __pbn__tclLogPath;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Carries a path string unchanged, with no checks; a null path reads back as "" and is not
        /// sent.
        /// </summary>
        [ProtoMember(1), DefaultValue("")]
        public string tclLogPath
        {
            get { return __pbn__tclLogPath ?? ""; }
            set { __pbn__tclLogPath = value; }
        }
        public bool ShouldSerializetclLogPath() { return __pbn__tclLogPath != null; }
        public void ResettclLogPath() { __pbn__tclLogPath = null; }
    }

    /// <summary>
    /// Because the flag tracks presence, a reader can tell a reported false from a response that
    /// never set field 1, by calling ShouldSerializefileCreated.
    /// </summary>
    [ProtoContract]
    public class SetTclLogResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        private bool? __pbn__fileCreated;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1)]
        public bool fileCreated
        {
            get { return __pbn__fileCreated.GetValueOrDefault(); }
            set { __pbn__fileCreated = value; }
        }
        public bool ShouldSerializefileCreated() { return __pbn__fileCreated.HasValue; }
        public void ResetfileCreated() { __pbn__fileCreated = null; }
    }

    [ProtoContract]
    public class GetUpdatePasswordRequest : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }
    }

    [ProtoContract]
    public class GetUpdatePasswordResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        private string __pbn__password;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Uses the same null-to-"" getter and presence test as the other string fields; the value
        /// is held as plain text in the object.
        /// </summary>
        [ProtoMember(1), DefaultValue("")]
        public string password
        {
            get { return __pbn__password ?? ""; }
            set { __pbn__password = value; }
        }
        public bool ShouldSerializepassword() { return __pbn__password != null; }
        public void Resetpassword() { __pbn__password = null; }
    }

    [ProtoContract]
    public class GetTimeZonesRequest : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }
    }

    /// <summary>
    /// The single time zone is a settable reference that stays null unless assigned or read, and
    /// null is not written; the list holds any further zones.
    /// </summary>
    [ProtoContract]
    public class GetTimeZonesResponse : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1)]
        public TimeZone current_time_zone { get; set; }

        [ProtoMember(2)]
        public List<TimeZone> time_zones { get; } = new List<TimeZone>();
    }

    /// <summary>
    /// Identifies a printer by an address string and a type; the string is not parsed or checked
    /// here.
    /// </summary>
    [ProtoContract]
    public class GetPrinterTimeRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        private string __pbn__printer_ip;
        private PrinterType? __pbn__printer_type;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1), DefaultValue("")]
        public string printer_ip
        {
            get { return __pbn__printer_ip ?? ""; }
            set { __pbn__printer_ip = value; }
        }
        public bool ShouldSerializeprinter_ip() { return __pbn__printer_ip != null; }
        public void Resetprinter_ip() { __pbn__printer_ip = null; }

        /// <summary>
        /// An unset type reads as the zero-valued PrinterType member and is omitted; set it
        /// explicitly when the receiver must see the value.
        /// </summary>
        [ProtoMember(2), DefaultValue(PrinterType.bst1230)]
        public PrinterType printer_type
        {
            get { return __pbn__printer_type.GetValueOrDefault(); }
            set { __pbn__printer_type = value; }
        }
        public bool ShouldSerializeprinter_type() { return __pbn__printer_type.HasValue; }
        public void Resetprinter_type() { __pbn__printer_type = null; }
    }

    /// <summary>
    /// The date and time arrive as text, not DateTime, so any parsing is left to the caller;
    /// has_time_zone follows the nullable bool presence scheme.
    /// </summary>
    [ProtoContract]
    public class GetPrinterTimeResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        private string __pbn__date_time;
        private bool? __pbn__has_time_zone;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1), DefaultValue("")]
        public string date_time
        {
            get { return __pbn__date_time ?? ""; }
            set { __pbn__date_time = value; }
        }
        public bool ShouldSerializedate_time() { return __pbn__date_time != null; }
        public void Resetdate_time() { __pbn__date_time = null; }

        [ProtoMember(2)]
        public bool has_time_zone
        {
            get { return __pbn__has_time_zone.GetValueOrDefault(); }
            set { __pbn__has_time_zone = value; }
        }
        public bool ShouldSerializehas_time_zone() { return __pbn__has_time_zone.HasValue; }
        public void Resethas_time_zone() { __pbn__has_time_zone = null; }
    }

    /// <summary>
    /// Fields 1 and 2 use the same numbers and types as GetPrinterTimeRequest, then add date and
    /// zone strings as fields 3 and 4.
    /// </summary>
    [ProtoContract]
    public class SetPrinterTimeRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        private string __pbn__printer_ip;
        private PrinterType? __pbn__printer_type;
        private string __pbn__date_time;
        private string __pbn__time_zone;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1), DefaultValue("")]
        public string printer_ip
        {
            get { return __pbn__printer_ip ?? ""; }
            set { __pbn__printer_ip = value; }
        }
        public bool ShouldSerializeprinter_ip() { return __pbn__printer_ip != null; }
        public void Resetprinter_ip() { __pbn__printer_ip = null; }

        [ProtoMember(2), DefaultValue(PrinterType.bst1230)]
        public PrinterType printer_type
        {
            get { return __pbn__printer_type.GetValueOrDefault(); }
            set { __pbn__printer_type = value; }
        }
        public bool ShouldSerializeprinter_type() { return __pbn__printer_type.HasValue; }
        public void Resetprinter_type() { __pbn__printer_type = null; }

        /// <summary>
        /// Stored and sent exactly as given, with no format check; an unset value reads as "".
        /// </summary>
        [ProtoMember(3), DefaultValue("")]
        public string date_time
        {
            get { return __pbn__date_time ?? ""; }
            set { __pbn__date_time = value; }
        }
        public bool ShouldSerializedate_time() { return __pbn__date_time != null; }
        public void Resetdate_time() { __pbn__date_time = null; }

        [ProtoMember(4), DefaultValue("")]
        public string time_zone
        {
            get { return __pbn__time_zone ?? ""; }
            set { __pbn__time_zone = value; }
        }
        public bool ShouldSerializetime_zone() { return __pbn__time_zone != null; }
        public void Resettime_zone() { __pbn__time_zone = null; }
    }

    /// <summary>
    /// Empty acknowledgement; only its arrival carries meaning, apart from any extension data kept.
    /// </summary>
    [ProtoContract]
    public class SetPrinterTimeResponse : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }
    }

    /// <summary>
    /// Pairs repeated path strings with repeated FloatArray transforms; the class does not check
    /// that the two lists have the same length.
    /// </summary>
    [ProtoContract]
    public class MergeStlsRequest : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1)]
        public List<string> paths { get; } = new List<string>();

        [ProtoMember(2)]
        public List<FloatArray> transforms { get; } = new List<FloatArray>();
    }

    /// <summary>
    /// Declares the same field numbers as MergeStlsRequest but uses DoubleArray for field 2, so the
    /// reader must already know which of the two contracts the sender used.
    /// </summary>
    [ProtoContract]
    public class MergeStlsRequest2 : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1)]
        public List<string> paths { get; } = new List<string>();

        [ProtoMember(2)]
        public List<DoubleArray> transforms { get; } = new List<DoubleArray>();
    }

    [ProtoContract]
    public class MergeStlsResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        private string __pbn__output_path;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Follows the same string presence rule; after ResetOutput-style clearing via
        /// Resetoutput_path the getter returns "".
        /// </summary>
        [ProtoMember(1), DefaultValue("")]
        public string output_path
        {
            get { return __pbn__output_path ?? ""; }
            set { __pbn__output_path = value; }
        }
        public bool ShouldSerializeoutput_path() { return __pbn__output_path != null; }
        public void Resetoutput_path() { __pbn__output_path = null; }

        /// <summary>
        /// A message-typed reference with no presence helpers; it is written only when not null.
        /// </summary>
        [ProtoMember(2)]
        public BoundingBox bounding_box { get; set; }
    }

    [ProtoContract]
    public class GetAllGendersRequest : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Repeated enum values; an empty list sends nothing for field 1.
        /// </summary>
        [ProtoMember(1)]
        public List<PrinterType> restricted { get; } = new List<PrinterType>();
    }

    [ProtoContract]
    public class GetAllGendersResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        private string __pbn__version;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Two repeated fields plus an optional version string at field 3; the lists are filled in
        /// place by the serializer when reading.
        /// </summary>
        [ProtoMember(1)]
        public List<PrinterGender> genders { get; } = new List<PrinterGender>();

        [ProtoMember(2)]
        public List<PrinterType> notinstalled { get; } = new List<PrinterType>();

        [ProtoMember(3), DefaultValue("")]
        public string version
        {
            get { return __pbn__version ?? ""; }
            set { __pbn__version = value; }
        }
        public bool ShouldSerializeversion() { return __pbn__version != null; }
        public void Resetversion() { __pbn__version = null; }
    }

    /// <summary>
    /// The largest request here: a required type, a file path, a printer type, a slice height, a
    /// session and a set of option strings, each optional except the type.
    /// </summary>
    [ProtoContract]
    public class AutoOrientStlRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        private string __pbn__stlFilePath;
        private PrinterType? __pbn__printerType;
        private double? __pbn__sliceHeight;
        private string __pbn__sessionID;
        private string __pbn__partInterior;
        private string __pbn__supportType;
        private string __pbn__modelMaterialType;
        private string __pbn__supportMaterialType;
        private string __pbn__partBuildStyle;
        private string __pbn__buildMode;
        private string __pbn__modelTip;
        private string __pbn__supportTip;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Not nullable and marked IsRequired, so it is always written, even when it holds the
        /// initial AutoOrientType.support; it has no ShouldSerialize or Reset pair.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public AutoOrientType type { get; set; } = AutoOrientType.support;

        [ProtoMember(2), DefaultValue("")]
        public string stlFilePath
        {
            get { return __pbn__stlFilePath ?? ""; }
            set { __pbn__stlFilePath = value; }
        }
        public bool ShouldSerializestlFilePath() { return __pbn__stlFilePath != null; }
        public void ResetstlFilePath() { __pbn__stlFilePath = null; }

        [ProtoMember(3), DefaultValue(PrinterType.bst1230)]
        public PrinterType printerType
        {
            get { return __pbn__printerType.GetValueOrDefault(); }
            set { __pbn__printerType = value; }
        }
        public bool ShouldSerializeprinterType() { return __pbn__printerType.HasValue; }
        public void ResetprinterType() { __pbn__printerType = null; }

        /// <summary>
        /// A double with presence tracking; for example, sliceHeight = 0 is sent as 0, while
        /// leaving it unset sends nothing and still reads as 0.
        /// </summary>
        [ProtoMember(4)]
        public double sliceHeight
        {
            get { return __pbn__sliceHeight.GetValueOrDefault(); }
            set { __pbn__sliceHeight = value; }
        }
        public bool ShouldSerializesliceHeight() { return __pbn__sliceHeight.HasValue; }
        public void ResetsliceHeight() { __pbn__sliceHeight = null; }

        [ProtoMember(5), DefaultValue("")]
        public string sessionID
        {
            get { return __pbn__sessionID ?? ""; }
            set { __pbn__sessionID = value; }
        }
        public bool ShouldSerializesessionID() { return __pbn__sessionID != null; }
        public void ResetsessionID() { __pbn__sessionID = null; }

        /// <summary>
        /// Fields 6 to 13 are all free-form strings with the same rule: null means absent and reads
        /// as "", and any other value, including "", is sent.
        /// </summary>
        [ProtoMember(6), DefaultValue("")]
        public string partInterior
        {
            get { return __pbn__partInterior ?? ""; }
            set { __pbn__partInterior = value; }
        }
        public bool ShouldSerializepartInterior() { return __pbn__partInterior != null; }
        public void ResetpartInterior() { __pbn__partInterior = null; }

        [ProtoMember(7), DefaultValue("")]
        public string supportType
        {
            get { return __pbn__supportType ?? ""; }
            set { __pbn__supportType = value; }
        }
        public bool ShouldSerializesupportType() { return __pbn__supportType != null; }
        public void ResetsupportType() { __pbn__supportType = null; }

        [ProtoMember(8), DefaultValue("")]
        public string modelMaterialType
        {
            get { return __pbn__modelMaterialType ?? ""; }
            set { __pbn__modelMaterialType = value; }
        }
        public bool ShouldSerializemodelMaterialType() { return __pbn__modelMaterialType != null; }
        public void ResetmodelMaterialType() { __pbn__modelMaterialType = null; }

        [ProtoMember(9), DefaultValue("")]
        public string supportMaterialType
        {
            get { return __pbn__supportMaterialType ?? ""; }
            set { __pbn__supportMaterialType = value; }
        }
        public bool ShouldSerializesupportMaterialType() { return __pbn__supportMaterialType != null; }
        public void ResetsupportMaterialType() { __pbn__supportMaterialType = null; }

        [ProtoMember(10), DefaultValue("")]
        public string partBuildStyle
        {
            get { return __pbn__partBuildStyle ?? ""; }
            set { __pbn__partBuildStyle = value; }
        }
        public bool ShouldSerializepartBuildStyle() { return __pbn__partBuildStyle != null; }
        public void ResetpartBuildStyle() { __pbn__partBuildStyle = null; }

        [ProtoMember(11), DefaultValue("")]
        public string buildMode
        {
            get { return __pbn__buildMode ?? ""; }
            set { __pbn__buildMode = value; }
        }
        public bool ShouldSerializebuildMode() { return __pbn__buildMode != null; }
        public void ResetbuildMode() { __pbn__buildMode = null; }

        [ProtoMember(12), DefaultValue("")]
        public string modelTip
        {
            get { return __pbn__modelTip ?? ""; }
            set { __pbn__modelTip = value; }
        }
        public bool ShouldSerializemodelTip() { return __pbn__modelTip != null; }
        public void ResetmodelTip() { __pbn__modelTip = null; }

        [ProtoMember(13), DefaultValue("")]
        public string supportTip
        {
            get { return __pbn__supportTip ?? ""; }
            set { __pbn__supportTip = value; }
        }
        public bool ShouldSerializesupportTip() { return __pbn__supportTip != null; }
        public void ResetsupportTip() { __pbn__supportTip = null; }

        /// <summary>
        /// A nested message reference written only when not null; it has no default object, so
        /// reading it on a fresh request gives null.
        /// </summary>
        [ProtoMember(14)]
        public Vector supportGrowthLimit { get; set; }
    }

    /// <summary>
    /// The result list is created with the response and filled in place by the serializer; an empty
    /// list means no rotations were sent.
    /// </summary>
    [ProtoContract]
    public class AutoOrientStlResponse : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1)]
        public List<Rotation> rotations { get; } = new List<Rotation>();
    }
}
