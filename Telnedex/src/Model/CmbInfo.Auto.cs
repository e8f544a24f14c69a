/*
 * Holds per-build metadata as a protobuf-net message: estimates, volumes, material and tip
 * strings, version numbers, scale and offset factors, nested geometry messages and a list of
 * per-extruder records. Each scalar member keeps a nullable backing field, so the object can tell
 * a field that was never set apart from one set to zero, false or "". A public property reads and
 * writes that field, and its ShouldSerialize method tells protobuf-net whether to write it. Its
 * Reset method returns it to the absent state. Nested messages and the extruder list have no
 * backing field, because null or an empty list already means absent. Fields the contract does not
 * know are kept in the extension object, so they survive a read-then-write round trip.
 */
using Newtonsoft.Json;

namespace Telnedex.Model
{
	/// <summary>
	/// ProtoContract without implicit fields means protobuf-net reads and writes only members
	/// marked ProtoMember. Each member is identified on the wire by its field number, not by its
	/// name or its position in the source, so renaming a property is harmless but renumbering one
	/// breaks existing data.
	/// </summary>
	[global::ProtoBuf.ProtoContractAttribute()]
	public class CmbInfo : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// Starts null and is filled in only when protobuf-net meets field numbers this contract
		/// does not declare, or when an extension is requested with createIfMissing true.
		/// </summary>
		private global::ProtoBuf.IExtension __pbn__extensionData;
		/// <summary>
		/// Passes the backing field by ref so the library helper can create the extension store and
		/// assign it back into this instance the first time one is needed.
		/// </summary>
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			=> global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

		/// <summary>
		/// A null value here means the field was never set or was read from a message that did not
		/// carry it; the same nullable-backing pattern repeats for every scalar below.
		/// </summary>
		private double? __pbn__timeEstimate;
		/// <summary>
		/// No DataFormat is given, so the double goes out as a fixed 64-bit value: key
		/// (1&lt;&lt;3)|1 = 9, a single byte, then eight bytes, nine bytes in total whenever the
		/// field is present.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"timeEstimate")]
		public double timeEstimate
		{
			// The getter falls back to 0.0 when the field is absent, so reading timeEstimate alone
			// cannot tell an absent estimate from a stored zero; use ShouldSerializetimeEstimate
			// for that.
			get { return __pbn__timeEstimate ?? default(double); }
			set { __pbn__timeEstimate = value; }
		}
		/// <summary>
		/// protobuf-net calls this to decide whether to write field 1. An explicitly assigned 0.0
		/// is still present and still written, so presence follows assignment, not value.
		/// </summary>
		public bool ShouldSerializetimeEstimate() => __pbn__timeEstimate != null;
		/// <summary>
		/// After this call the getter returns 0.0 again and the field is left out of the next
		/// serialization, exactly as if it had never been set.
		/// </summary>
		public void ResettimeEstimate() => __pbn__timeEstimate = null;

		private double? __pbn__partVolume;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"partVolume")]
		public double partVolume
		{
			get { return __pbn__partVolume ?? default(double); }
			set { __pbn__partVolume = value; }
		}
		public bool ShouldSerializepartVolume() => __pbn__partVolume != null;
		public void ResetpartVolume() => __pbn__partVolume = null;

		private double? __pbn__supportVolume;
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"supportVolume")]
		public double supportVolume
		{
			get { return __pbn__supportVolume ?? default(double); }
			set { __pbn__supportVolume = value; }
		}
		public bool ShouldSerializesupportVolume() => __pbn__supportVolume != null;
		public void ResetsupportVolume() => __pbn__supportVolume = null;

		private string __pbn__packString;
		/// <summary>
		/// The string is written length-delimited: key (4&lt;&lt;3)|2 = 34, then a varint byte
		/// count, then the UTF-8 bytes.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"packString", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string packString
		{
			// Absent reads as "", so callers never get null from this getter even though the
			// backing field may be null.
			get { return __pbn__packString ?? ""; }
			set { __pbn__packString = value; }
		}
		/// <summary>
		/// Assigning "" makes the field present and writes just the key and a zero length, two
		/// bytes. Assigning null through the setter has the same effect as ResetpackString, and
		/// nothing is written.
		/// </summary>
		public bool ShouldSerializepackString() => __pbn__packString != null;
		public void ResetpackString() => __pbn__packString = null;

		private string __pbn__comment;
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"comment", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string comment
		{
			get { return __pbn__comment ?? ""; }
			set { __pbn__comment = value; }
		}
		public bool ShouldSerializecomment() => __pbn__comment != null;
		public void Resetcomment() => __pbn__comment = null;

		private PrinterType? __pbn__printerType;
		/// <summary>
		/// The enum is written as a varint of its underlying integer: key (6&lt;&lt;3)|0 = 48, then
		/// the value.
		/// </summary>
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"printerType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(PrinterType.bst1230)]
		public PrinterType printerType
		{
			// When absent, this returns default(PrinterType), which is the enum value whose
			// underlying integer is 0.
			get { return __pbn__printerType ?? default(PrinterType); }
			set { __pbn__printerType = value; }
		}
		public bool ShouldSerializeprinterType() => __pbn__printerType != null;
		public void ResetprinterType() => __pbn__printerType = null;

		private string __pbn__partMaterial;
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"partMaterial", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string partMaterial
		{
			get { return __pbn__partMaterial ?? ""; }
			set { __pbn__partMaterial = value; }
		}
		public bool ShouldSerializepartMaterial() => __pbn__partMaterial != null;
		public void ResetpartMaterial() => __pbn__partMaterial = null;

		private string __pbn__partTip;
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"partTip", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string partTip
		{
			get { return __pbn__partTip ?? ""; }
			set { __pbn__partTip = value; }
		}
		public bool ShouldSerializepartTip() => __pbn__partTip != null;
		public void ResetpartTip() => __pbn__partTip = null;

		private string __pbn__supportMaterial;
		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"supportMaterial", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string supportMaterial
		{
			get { return __pbn__supportMaterial ?? ""; }
			set { __pbn__supportMaterial = value; }
		}
		public bool ShouldSerializesupportMaterial() => __pbn__supportMaterial != null;
		public void ResetsupportMaterial() => __pbn__supportMaterial = null;

		private string __pbn__supportTip;
		[global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"supportTip", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string supportTip
		{
			get { return __pbn__supportTip ?? ""; }
			set { __pbn__supportTip = value; }
		}
		public bool ShouldSerializesupportTip() => __pbn__supportTip != null;
		public void ResetsupportTip() => __pbn__supportTip = null;

		private string __pbn__buildVersion;
		[global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"buildVersion", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string buildVersion
		{
			get { return __pbn__buildVersion ?? ""; }
			set { __pbn__buildVersion = value; }
		}
		public bool ShouldSerializebuildVersion() => __pbn__buildVersion != null;
		public void ResetbuildVersion() => __pbn__buildVersion = null;

		private string __pbn__buildMode;
		[global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"buildMode", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string buildMode
		{
			get { return __pbn__buildMode ?? ""; }
			set { __pbn__buildMode = value; }
		}
		public bool ShouldSerializebuildMode() => __pbn__buildMode != null;
		public void ResetbuildMode() => __pbn__buildMode = null;

		private double? __pbn__sliceHeight;
		/// <summary>
		/// sliceHeight (field 13) is a single double and is stored apart from the sliceHeights
		/// array at field 53. Setting one never changes the other.
		/// </summary>
		[global::ProtoBuf.ProtoMember(13, IsRequired = false, Name = @"sliceHeight")]
		public double sliceHeight
		{
			get { return __pbn__sliceHeight ?? default(double); }
			set { __pbn__sliceHeight = value; }
		}
		public bool ShouldSerializesliceHeight() => __pbn__sliceHeight != null;
		public void ResetsliceHeight() => __pbn__sliceHeight = null;

		private int? __pbn__majorVersion;
		/// <summary>
		/// TwosComplement writes a plain varint. For example, 300 becomes the two bytes AC 02,
		/// while any negative int is sign-extended to 64 bits and always takes ten bytes.
		/// </summary>
		[global::ProtoBuf.ProtoMember(14, IsRequired = false, Name = @"majorVersion", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int majorVersion
		{
			get { return __pbn__majorVersion ?? default(int); }
			set { __pbn__majorVersion = value; }
		}
		public bool ShouldSerializemajorVersion() => __pbn__majorVersion != null;
		public void ResetmajorVersion() => __pbn__majorVersion = null;

		private int? __pbn__minorVersion;
		[global::ProtoBuf.ProtoMember(15, IsRequired = false, Name = @"minorVersion", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int minorVersion
		{
			get { return __pbn__minorVersion ?? default(int); }
			set { __pbn__minorVersion = value; }
		}
		public bool ShouldSerializeminorVersion() => __pbn__minorVersion != null;
		public void ResetminorVersion() => __pbn__minorVersion = null;

		private int? __pbn__numLayers;
		/// <summary>
		/// Field 16 is the first whose key no longer fits in one byte. Here (16&lt;&lt;3)|0 = 128
		/// needs a two-byte varint (80 01), whereas field 15 uses 120, which still fits in one
		/// byte.
		/// </summary>
		[global::ProtoBuf.ProtoMember(16, IsRequired = false, Name = @"numLayers", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int numLayers
		{
			get { return __pbn__numLayers ?? default(int); }
			set { __pbn__numLayers = value; }
		}
		public bool ShouldSerializenumLayers() => __pbn__numLayers != null;
		public void ResetnumLayers() => __pbn__numLayers = null;

		/// <summary>
		/// Reference-typed members need no ShouldSerialize method: null means absent and is
		/// skipped. A non-null value is written as a nested length-delimited message with key
		/// (17&lt;&lt;3)|2 = 138.
		/// </summary>
		[global::ProtoBuf.ProtoMember(17, IsRequired = false, Name = @"boundingBox", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public BoundingBox boundingBox { get; set; }

		[global::ProtoBuf.ProtoMember(18, IsRequired = false, Name = @"contourData", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public ContourData contourData { get; set; }

		private int? __pbn__towerType;
		[global::ProtoBuf.ProtoMember(19, IsRequired = false, Name = @"towerType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int towerType
		{
			get { return __pbn__towerType ?? default(int); }
			set { __pbn__towerType = value; }
		}
		public bool ShouldSerializetowerType() => __pbn__towerType != null;
		public void ResettowerType() => __pbn__towerType = null;

		private int? __pbn__confidential;
		/// <summary>
		/// Stored and encoded like the other TwosComplement ints, and present only once assigned.
		/// The getter yields 0 when absent.
		/// </summary>
		[global::ProtoBuf.ProtoMember(20, IsRequired = false, Name = @"confidential", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int confidential
		{
			get { return __pbn__confidential ?? default(int); }
			set { __pbn__confidential = value; }
		}
		public bool ShouldSerializeconfidential() => __pbn__confidential != null;
		public void Resetconfidential() => __pbn__confidential = null;

		private string __pbn__partBuildStyle;
		[global::ProtoBuf.ProtoMember(21, IsRequired = false, Name = @"partBuildStyle", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string partBuildStyle
		{
			get { return __pbn__partBuildStyle ?? ""; }
			set { __pbn__partBuildStyle = value; }
		}
		public bool ShouldSerializepartBuildStyle() => __pbn__partBuildStyle != null;
		public void ResetpartBuildStyle() => __pbn__partBuildStyle = null;

		private string __pbn__guid;
		[global::ProtoBuf.ProtoMember(22, IsRequired = false, Name = @"guid", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string guid
		{
			get { return __pbn__guid ?? ""; }
			set { __pbn__guid = value; }
		}
		public bool ShouldSerializeguid() => __pbn__guid != null;
		public void Resetguid() => __pbn__guid = null;

		private string __pbn__color;
		[global::ProtoBuf.ProtoMember(23, IsRequired = false, Name = @"color", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string color
		{
			get { return __pbn__color ?? ""; }
			set { __pbn__color = value; }
		}
		public bool ShouldSerializecolor() => __pbn__color != null;
		public void Resetcolor() => __pbn__color = null;

		private double? __pbn__xShrink;
		/// <summary>
		/// The three shrink factors are separate optional fields 24 to 26. Setting only xShrink
		/// writes field 24 alone, and yShrink and zShrink still read as 0.0 and stay absent.
		/// </summary>
		[global::ProtoBuf.ProtoMember(24, IsRequired = false, Name = @"xShrink")]
		public double xShrink
		{
			get { return __pbn__xShrink ?? default(double); }
			set { __pbn__xShrink = value; }
		}
		public bool ShouldSerializexShrink() => __pbn__xShrink != null;
		public void ResetxShrink() => __pbn__xShrink = null;

		private double? __pbn__yShrink;
		[global::ProtoBuf.ProtoMember(25, IsRequired = false, Name = @"yShrink")]
		public double yShrink
		{
			get { return __pbn__yShrink ?? default(double); }
			set { __pbn__yShrink = value; }
		}
		public bool ShouldSerializeyShrink() => __pbn__yShrink != null;
		public void ResetyShrink() => __pbn__yShrink = null;

		private double? __pbn__zShrink;
		[global::ProtoBuf.ProtoMember(26, IsRequired = false, Name = @"zShrink")]
		public double zShrink
		{
			get { return __pbn__zShrink ?? default(double); }
			set { __pbn__zShrink = value; }
		}
		public bool ShouldSerializezShrink() => __pbn__zShrink != null;
		public void ResetzShrink() => __pbn__zShrink = null;

		private double? __pbn__xShift;
		/// <summary>
		/// The shift values at fields 27 to 29 follow the same rule: each axis has its own presence
		/// flag, and an absent axis reads as 0.0 instead of keeping any previous value.
		/// </summary>
		[global::ProtoBuf.ProtoMember(27, IsRequired = false, Name = @"xShift")]
		public double xShift
		{
			get { return __pbn__xShift ?? default(double); }
			set { __pbn__xShift = value; }
		}
		public bool ShouldSerializexShift() => __pbn__xShift != null;
		public void ResetxShift() => __pbn__xShift = null;

		private double? __pbn__yShift;
		[global::ProtoBuf.ProtoMember(28, IsRequired = false, Name = @"yShift")]
		public double yShift
		{
			get { return __pbn__yShift ?? default(double); }
			set { __pbn__yShift = value; }
		}
		public bool ShouldSerializeyShift() => __pbn__yShift != null;
		public void ResetyShift() => __pbn__yShift = null;

		private double? __pbn__zShift;
		[global::ProtoBuf.ProtoMember(29, IsRequired = false, Name = @"zShift")]
		public double zShift
		{
			get { return __pbn__zShift ?? default(double); }
			set { __pbn__zShift = value; }
		}
		public bool ShouldSerializezShift() => __pbn__zShift != null;
		public void ResetzShift() => __pbn__zShift = null;

		private string __pbn__partTipLabel;
		[global::ProtoBuf.ProtoMember(30, IsRequired = false, Name = @"partTipLabel", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string partTipLabel
		{
			get { return __pbn__partTipLabel ?? ""; }
			set { __pbn__partTipLabel = value; }
		}
		public bool ShouldSerializepartTipLabel() => __pbn__partTipLabel != null;
		public void ResetpartTipLabel() => __pbn__partTipLabel = null;

		private string __pbn__supportTipLabel;
		[global::ProtoBuf.ProtoMember(31, IsRequired = false, Name = @"supportTipLabel", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string supportTipLabel
		{
			get { return __pbn__supportTipLabel ?? ""; }
			set { __pbn__supportTipLabel = value; }
		}
		public bool ShouldSerializesupportTipLabel() => __pbn__supportTipLabel != null;
		public void ResetsupportTipLabel() => __pbn__supportTipLabel = null;

		private bool? __pbn__cmblock;
		/// <summary>
		/// A bool with Default format is a varint 0 or 1. At field 32 the key is (32&lt;&lt;3)|0 =
		/// 256, two bytes, so a present cmblock costs three bytes even when it is false.
		/// </summary>
		[global::ProtoBuf.ProtoMember(32, IsRequired = false, Name = @"cmblock", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public bool cmblock
		{
			// Absent reads as false, which cannot be told apart from an explicit false except
			// through ShouldSerializecmblock.
			get { return __pbn__cmblock ?? default(bool); }
			set { __pbn__cmblock = value; }
		}
		public bool ShouldSerializecmblock() => __pbn__cmblock != null;
		public void Resetcmblock() => __pbn__cmblock = null;

		private string __pbn__userName;
		[global::ProtoBuf.ProtoMember(33, IsRequired = false, Name = @"userName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string userName
		{
			get { return __pbn__userName ?? ""; }
			set { __pbn__userName = value; }
		}
		public bool ShouldSerializeuserName() => __pbn__userName != null;
		public void ResetuserName() => __pbn__userName = null;

		private string __pbn__controllerVersion;
		[global::ProtoBuf.ProtoMember(34, IsRequired = false, Name = @"controllerVersion", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string controllerVersion
		{
			get { return __pbn__controllerVersion ?? ""; }
			set { __pbn__controllerVersion = value; }
		}
		public bool ShouldSerializecontrollerVersion() => __pbn__controllerVersion != null;
		public void ResetcontrollerVersion() => __pbn__controllerVersion = null;

		private string __pbn__modelerSerialNumber;
		[global::ProtoBuf.ProtoMember(35, IsRequired = false, Name = @"modelerSerialNumber", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string modelerSerialNumber
		{
			get { return __pbn__modelerSerialNumber ?? ""; }
			set { __pbn__modelerSerialNumber = value; }
		}
		public bool ShouldSerializemodelerSerialNumber() => __pbn__modelerSerialNumber != null;
		public void ResetmodelerSerialNumber() => __pbn__modelerSerialNumber = null;

		private string __pbn__firstLayerMaterial;
		[global::ProtoBuf.ProtoMember(36, IsRequired = false, Name = @"firstLayerMaterial", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string firstLayerMaterial
		{
			get { return __pbn__firstLayerMaterial ?? ""; }
			set { __pbn__firstLayerMaterial = value; }
		}
		public bool ShouldSerializefirstLayerMaterial() => __pbn__firstLayerMaterial != null;
		public void ResetfirstLayerMaterial() => __pbn__firstLayerMaterial = null;

		private bool? __pbn__hasVarWidth;
		/// <summary>
		/// Like cmblock, hasVarWidth is written whenever it has been assigned, including an
		/// explicit false. Call ResethasVarWidth to omit it.
		/// </summary>
		[global::ProtoBuf.ProtoMember(37, IsRequired = false, Name = @"hasVarWidth", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public bool hasVarWidth
		{
			get { return __pbn__hasVarWidth ?? default(bool); }
			set { __pbn__hasVarWidth = value; }
		}
		public bool ShouldSerializehasVarWidth() => __pbn__hasVarWidth != null;
		public void ResethasVarWidth() => __pbn__hasVarWidth = null;

		private string __pbn__adaptiveSliceOption;
		[global::ProtoBuf.ProtoMember(38, IsRequired = false, Name = @"adaptiveSliceOption", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string adaptiveSliceOption
		{
			get { return __pbn__adaptiveSliceOption ?? ""; }
			set { __pbn__adaptiveSliceOption = value; }
		}
		public bool ShouldSerializeadaptiveSliceOption() => __pbn__adaptiveSliceOption != null;
		public void ResetadaptiveSliceOption() => __pbn__adaptiveSliceOption = null;

		private float? __pbn__ovenTempOffset;
		/// <summary>
		/// FixedSize floats use wire type 5 and always take four bytes, whatever the value. The key
		/// here is (39&lt;&lt;3)|5 = 317, two bytes, for six bytes in total.
		/// </summary>
		[global::ProtoBuf.ProtoMember(39, IsRequired = false, Name = @"ovenTempOffset", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public float ovenTempOffset
		{
			get { return __pbn__ovenTempOffset ?? default(float); }
			// Because the property is float, assigning a double needs an explicit cast, which
			// rounds to about seven significant digits.
			set { __pbn__ovenTempOffset = value; }
		}
		public bool ShouldSerializeovenTempOffset() => __pbn__ovenTempOffset != null;
		public void ResetovenTempOffset() => __pbn__ovenTempOffset = null;

		private int? __pbn__topMaterialChangeLayer;
		/// <summary>
		/// Stored as an int varint like numLayers. The getter returns 0 when absent, which is also
		/// a valid layer index, so check ShouldSerializetopMaterialChangeLayer before relying on
		/// the value.
		/// </summary>
		[global::ProtoBuf.ProtoMember(40, IsRequired = false, Name = @"topMaterialChangeLayer", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int topMaterialChangeLayer
		{
			get { return __pbn__topMaterialChangeLayer ?? default(int); }
			set { __pbn__topMaterialChangeLayer = value; }
		}
		public bool ShouldSerializetopMaterialChangeLayer() => __pbn__topMaterialChangeLayer != null;
		public void ResettopMaterialChangeLayer() => __pbn__topMaterialChangeLayer = null;

		private float? __pbn__timeEstExtrusion;
		/// <summary>
		/// The time-estimate floats at fields 41 to 43 are independent of the double timeEstimate
		/// at field 1. None of them is derived from or updates the others.
		/// </summary>
		[global::ProtoBuf.ProtoMember(41, IsRequired = false, Name = @"timeEstExtrusion", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public float timeEstExtrusion
		{
			get { return __pbn__timeEstExtrusion ?? default(float); }
			set { __pbn__timeEstExtrusion = value; }
		}
		public bool ShouldSerializetimeEstExtrusion() => __pbn__timeEstExtrusion != null;
		public void ResettimeEstExtrusion() => __pbn__timeEstExtrusion = null;

		private float? __pbn__timeEstGlueless;
		[global::ProtoBuf.ProtoMember(42, IsRequired = false, Name = @"timeEstGlueless", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public float timeEstGlueless
		{
			get { return __pbn__timeEstGlueless ?? default(float); }
			set { __pbn__timeEstGlueless = value; }
		}
		public bool ShouldSerializetimeEstGlueless() => __pbn__timeEstGlueless != null;
		public void ResettimeEstGlueless() => __pbn__timeEstGlueless = null;

		private float? __pbn__timeEstSwap;
		[global::ProtoBuf.ProtoMember(43, IsRequired = false, Name = @"timeEstSwap", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public float timeEstSwap
		{
			get { return __pbn__timeEstSwap ?? default(float); }
			set { __pbn__timeEstSwap = value; }
		}
		public bool ShouldSerializetimeEstSwap() => __pbn__timeEstSwap != null;
		public void ResettimeEstSwap() => __pbn__timeEstSwap = null;

		private int? __pbn__userDefinedInt1;
		/// <summary>
		/// The three user-defined ints are separate optional fields 44 to 46. Each carries its own
		/// presence, and none is written until assigned.
		/// </summary>
		[global::ProtoBuf.ProtoMember(44, IsRequired = false, Name = @"userDefinedInt1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int userDefinedInt1
		{
			get { return __pbn__userDefinedInt1 ?? default(int); }
			set { __pbn__userDefinedInt1 = value; }
		}
		public bool ShouldSerializeuserDefinedInt1() => __pbn__userDefinedInt1 != null;
		public void ResetuserDefinedInt1() => __pbn__userDefinedInt1 = null;

		private int? __pbn__userDefinedInt2;
		[global::ProtoBuf.ProtoMember(45, IsRequired = false, Name = @"userDefinedInt2", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int userDefinedInt2
		{
			get { return __pbn__userDefinedInt2 ?? default(int); }
			set { __pbn__userDefinedInt2 = value; }
		}
		public bool ShouldSerializeuserDefinedInt2() => __pbn__userDefinedInt2 != null;
		public void ResetuserDefinedInt2() => __pbn__userDefinedInt2 = null;

		private int? __pbn__userDefinedInt3;
		[global::ProtoBuf.ProtoMember(46, IsRequired = false, Name = @"userDefinedInt3", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int userDefinedInt3
		{
			get { return __pbn__userDefinedInt3 ?? default(int); }
			set { __pbn__userDefinedInt3 = value; }
		}
		public bool ShouldSerializeuserDefinedInt3() => __pbn__userDefinedInt3 != null;
		public void ResetuserDefinedInt3() => __pbn__userDefinedInt3 = null;

		private float? __pbn__userDefinedFloat1;
		/// <summary>
		/// The user-defined floats at fields 47 to 49 use the same fixed four-byte encoding as
		/// ovenTempOffset, with two-byte keys.
		/// </summary>
		[global::ProtoBuf.ProtoMember(47, IsRequired = false, Name = @"userDefinedFloat1", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public float userDefinedFloat1
		{
			get { return __pbn__userDefinedFloat1 ?? default(float); }
			set { __pbn__userDefinedFloat1 = value; }
		}
		public bool ShouldSerializeuserDefinedFloat1() => __pbn__userDefinedFloat1 != null;
		public void ResetuserDefinedFloat1() => __pbn__userDefinedFloat1 = null;

		private float? __pbn__userDefinedFloat2;
		[global::ProtoBuf.ProtoMember(48, IsRequired = false, Name = @"userDefinedFloat2", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public float userDefinedFloat2
		{
			get { return __pbn__userDefinedFloat2 ?? default(float); }
			set { __pbn__userDefinedFloat2 = value; }
		}
		public bool ShouldSerializeuserDefinedFloat2() => __pbn__userDefinedFloat2 != null;
		public void ResetuserDefinedFloat2() => __pbn__userDefinedFloat2 = null;

		private float? __pbn__userDefinedFloat3;
		[global::ProtoBuf.ProtoMember(49, IsRequired = false, Name = @"userDefinedFloat3", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public float userDefinedFloat3
		{
			get { return __pbn__userDefinedFloat3 ?? default(float); }
			set { __pbn__userDefinedFloat3 = value; }
		}
		public bool ShouldSerializeuserDefinedFloat3() => __pbn__userDefinedFloat3 != null;
		public void ResetuserDefinedFloat3() => __pbn__userDefinedFloat3 = null;

		private string __pbn__userDefinedString1;
		/// <summary>
		/// The user-defined strings at fields 50 to 52 follow the same rules as packString: absent
		/// reads as "", an explicit "" is still written, and null clears the field.
		/// </summary>
		[global::ProtoBuf.ProtoMember(50, IsRequired = false, Name = @"userDefinedString1", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string userDefinedString1
		{
			get { return __pbn__userDefinedString1 ?? ""; }
			set { __pbn__userDefinedString1 = value; }
		}
		public bool ShouldSerializeuserDefinedString1() => __pbn__userDefinedString1 != null;
		public void ResetuserDefinedString1() => __pbn__userDefinedString1 = null;

		private string __pbn__userDefinedString2;
		[global::ProtoBuf.ProtoMember(51, IsRequired = false, Name = @"userDefinedString2", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string userDefinedString2
		{
			get { return __pbn__userDefinedString2 ?? ""; }
			set { __pbn__userDefinedString2 = value; }
		}
		public bool ShouldSerializeuserDefinedString2() => __pbn__userDefinedString2 != null;
		public void ResetuserDefinedString2() => __pbn__userDefinedString2 = null;

		private string __pbn__userDefinedString3;
		[global::ProtoBuf.ProtoMember(52, IsRequired = false, Name = @"userDefinedString3", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string userDefinedString3
		{
			get { return __pbn__userDefinedString3 ?? ""; }
			set { __pbn__userDefinedString3 = value; }
		}
		public bool ShouldSerializeuserDefinedString3() => __pbn__userDefinedString3 != null;
		public void ResetuserDefinedString3() => __pbn__userDefinedString3 = null;

		/// <summary>
		/// A nested FloatArray message at field 53 with key (53&lt;&lt;3)|2 = 426, two bytes. Null
		/// means absent.
		/// </summary>
		[global::ProtoBuf.ProtoMember(53, IsRequired = false, Name = @"sliceHeights", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public FloatArray sliceHeights { get; set; }

		/// <summary>
		/// Field 55 appears here ahead of field 54 (extruders, declared last). Wire identity comes
		/// only from the number, so this ordering has no effect on compatibility.
		/// </summary>
		[global::ProtoBuf.ProtoMember(55, IsRequired = false, Name = @"extruderVolumes", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public FloatArray extruderVolumes { get; set; }

		private float? __pbn__cadBodyVolume;
		/// <summary>
		/// Together with nonCADBodyVolume at field 57, this is one of two separate fixed-size
		/// floats. Each may be present without the other.
		/// </summary>
		[global::ProtoBuf.ProtoMember(56, IsRequired = false, Name = @"cadBodyVolume", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public float cadBodyVolume
		{
			get { return __pbn__cadBodyVolume ?? default(float); }
			set { __pbn__cadBodyVolume = value; }
		}
		public bool ShouldSerializecadBodyVolume() => __pbn__cadBodyVolume != null;
		public void ResetcadBodyVolume() => __pbn__cadBodyVolume = null;

		private float? __pbn__nonCADBodyVolume;
		[global::ProtoBuf.ProtoMember(57, IsRequired = false, Name = @"nonCADBodyVolume", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public float nonCADBodyVolume
		{
			get { return __pbn__nonCADBodyVolume ?? default(float); }
			set { __pbn__nonCADBodyVolume = value; }
		}
		public bool ShouldSerializenonCADBodyVolume() => __pbn__nonCADBodyVolume != null;
		public void ResetnonCADBodyVolume() => __pbn__nonCADBodyVolume = null;

		/// <summary>
		/// The list is created once with the object and the field is readonly, so extruders is
		/// never null and cannot be replaced, only modified in place. protobuf-net deserializes
		/// repeated members by adding to this existing list. Reading a message into an instance
		/// that already holds entries therefore appends to them instead of replacing them.
		/// </summary>
		private readonly global::System.Collections.Generic.List<Telnedex.Model.ExtruderInfo> _extruders = new global::System.Collections.Generic.List<Telnedex.Model.ExtruderInfo>();
		/// <summary>
		/// Each ExtruderInfo is written as its own length-delimited record with key (54&lt;&lt;3)|2
		/// = 434. Three entries produce three keyed records, and an empty list writes nothing, so
		/// presence here is simply a count above zero.
		/// </summary>
		[global::ProtoBuf.ProtoMember(54, Name = @"extruders", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<Telnedex.Model.ExtruderInfo> extruders => _extruders;
	}
}
