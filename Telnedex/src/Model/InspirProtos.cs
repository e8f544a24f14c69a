/*
 * Declares protobuf-net message contracts for slice contours, fixture, wall, pin and extruder
 * settings, and for responses that carry results and diagnostic lists. Each optional scalar is
 * kept in a nullable backing field, so a message can tell "never set" apart from "set to the
 * default value". A public property hides that null behind a fallback value. Paired
 * ShouldSerializeX and ResetX methods follow the protobuf-net naming convention, so the serializer
 * writes a field only when it was set. Repeated fields are get-only lists created with the object.
 * Every class keeps unknown fields in an extension object, so they survive a read and a later
 * write.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;

namespace Telnedex.Model
{
  /// <summary>
  /// One contour of a slice, with flags, vertex and face data, a region number, a group label and a
  /// type, on wire fields 1 to 7.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class SliceContour : global::ProtoBuf.IExtensible
  {
    
    /// <summary>
    /// Holds fields whose numbers this class does not declare, collected during deserialization so
    /// they can be written out again. It stays null until GetExtensionObject creates it.
    /// </summary>
    private global::ProtoBuf.IExtension __pbn__extensionData;
    /// <summary>
    /// Null means the field was absent or reset; any non-null value, even false, counts as present.
    /// </summary>
    private bool? __pbn__is_clockwise;
    private bool? __pbn__is_closed;
    private int? __pbn__region_id;
    private string __pbn__group;
    private SliceContourType? __pbn__contour_type;
    /// <summary>
    /// Passes the backing field by ref so the protobuf-net helper can create the extension object
    /// and store it here when createIfMissing is true.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);
    [global::ProtoBuf.ProtoMember(1), global::System.ComponentModel.DefaultValue(false)]
    public bool is_clockwise
    {
      // Falls back to false when unset, so the getter alone cannot tell an absent field from an
      // explicit false; use ShouldSerializeis_clockwise for that.
      get => __pbn__is_clockwise ?? false;
      set => __pbn__is_clockwise = value;
    }
    /// <summary>
    /// protobuf-net finds this method by name and calls it before writing field 1; an explicit
    /// false is still written because the backing field is then non-null.
    /// </summary>
    public bool ShouldSerializeis_clockwise() => __pbn__is_clockwise != null;
    /// <summary>
    /// Returns the field to the unset state: the getter reads false again and the field is left out
    /// of the output.
    /// </summary>
    public void Resetis_clockwise() => __pbn__is_clockwise = null;

    [global::ProtoBuf.ProtoMember(2), global::System.ComponentModel.DefaultValue(false)]
    public bool is_closed
    {
      get => __pbn__is_closed ?? false;
      set => __pbn__is_closed = value;
    }
    public bool ShouldSerializeis_closed() => __pbn__is_closed != null;
    public void Resetis_closed() => __pbn__is_closed = null;

    /// <summary>
    /// Message-typed member with no backing nullable; it is null when the field was absent, and the
    /// serializer skips a null value.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3)]
    public DoubleArray vertices { get; set; }

    [global::ProtoBuf.ProtoMember(4)]
    public Int32Array face_ids { get; set; }

    /// <summary>
    /// An unset region reads as -1. Assigning -1 explicitly still makes ShouldSerializeregion_id
    /// return true, so the value is written even though it equals the default.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5), global::System.ComponentModel.DefaultValue(-1)]
    public int region_id
    {
      get => __pbn__region_id ?? -1;
      set => __pbn__region_id = value;
    }
    public bool ShouldSerializeregion_id() => __pbn__region_id != null;
    public void Resetregion_id() => __pbn__region_id = null;

    [global::ProtoBuf.ProtoMember(6), global::System.ComponentModel.DefaultValue("Unknown")]
    public string group
    {
      // Assigning null through this setter is the same as calling Resetgroup: the getter then
      // returns "Unknown" and nothing is serialized.
      get => __pbn__group ?? "Unknown";
      set => __pbn__group = value;
    }
    public bool ShouldSerializegroup() => __pbn__group != null;
    public void Resetgroup() => __pbn__group = null;

    /// <summary>
    /// An unset contour type reads as SliceContourType.UNKNOWN_TYPE. The stored value is not
    /// checked, so an enum value read from the wire that has no named member is kept as it is.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7), global::System.ComponentModel.DefaultValue(SliceContourType.UNKNOWN_TYPE)]
    public SliceContourType contour_type
    {
      get => __pbn__contour_type ?? SliceContourType.UNKNOWN_TYPE;
      set => __pbn__contour_type = value;
    }
    public bool ShouldSerializecontour_type() => __pbn__contour_type != null;
    public void Resetcontour_type() => __pbn__contour_type = null;
  }

  /// <summary>
  /// One horizontal layer: its height and the contours that lie in it.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class Slice2D : global::ProtoBuf.IExtensible
  {
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    private double? __pbn__slice_z;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);

    [global::ProtoBuf.ProtoMember(1), global::System.ComponentModel.DefaultValue(default(double))]
    public double slice_z
    {
      // An absent height reads as 0, which cannot be told apart from a real slice at 0 without
      // ShouldSerializeslice_z.
      get => __pbn__slice_z ?? default(double);
      set => __pbn__slice_z = value;
    }
    public bool ShouldSerializeslice_z() => __pbn__slice_z != null;
    public void Resetslice_z() => __pbn__slice_z = null;

    /// <summary>
    /// Created once and never replaced. protobuf-net adds decoded items to this existing list, so
    /// the property is never null. To empty it, call Clear on the list, because it cannot be
    /// reassigned.
    /// </summary>
    private readonly List<SliceContour> _contour_list = new List<SliceContour>();
    [global::ProtoBuf.ProtoMember(2)]
    public List<SliceContour> contour_list => _contour_list;
  }

  /// <summary>
  /// Result of a slicing call: the slices, a separate count, a success flag and diagnostics.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class GenerateSlicesResponse : global::ProtoBuf.IExtensible
  {
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    private int? __pbn__number_of_slices;
    private bool? __pbn__was_successful;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);

    private readonly List<Slice2D> _slice_list = new List<Slice2D>();
    [global::ProtoBuf.ProtoMember(1)]
    public List<Slice2D> slice_list => _slice_list;

    /// <summary>
    /// Stored on its own on field 2. Nothing in this class keeps it equal to slice_list.Count, so
    /// the two can differ.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2), global::System.ComponentModel.DefaultValue(default(int))]
    public int number_of_slices
    {
      get => __pbn__number_of_slices ?? default(int);
      set => __pbn__number_of_slices = value;
    }
    public bool ShouldSerializenumber_of_slices() => __pbn__number_of_slices != null;
    public void Resetnumber_of_slices() => __pbn__number_of_slices = null;

    /// <summary>
    /// Reads false when the field is absent, so a message with no field 3 looks the same as a
    /// failed one.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3), global::System.ComponentModel.DefaultValue(false)]
    public bool was_successful
    {
      get => __pbn__was_successful ?? false;
      set => __pbn__was_successful = value;
    }
    public bool ShouldSerializewas_successful() => __pbn__was_successful != null;
    public void Resetwas_successful() => __pbn__was_successful = null;

    /// <summary>
    /// Diagnostics on field 4, collected in a get-only list in the same way as slice_list.
    /// </summary>
    private readonly List<DiagnosticInfo> _diagnostic_info = new List<DiagnosticInfo>();
    [global::ProtoBuf.ProtoMember(4)]
    public List<DiagnosticInfo> diagnostic_info => _diagnostic_info;
  }

  /// <summary>
  /// Setter parameters on fields 1 to 8. Two of the eight are carried as strings and the rest are
  /// flags or numbers.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class GenerateCmbSinteringFixtureInfo : global::ProtoBuf.IExtensible
  {
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    /// <summary>
    /// Each backing field below is null until it is assigned. Only assigned fields are serialized.
    /// </summary>
    private bool? __pbn__setterNeeded;
    private double? __pbn__setterDraftAngle;
    private string __pbn__setterInternal;
    private int? __pbn__setterLayersBelow;
    private string __pbn__setterMaxHeight;
    private double? __pbn__setterMinThickness;
    private double? __pbn__setterTopHeight;
    private double? __pbn__setterXYOffset;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);
    [global::ProtoBuf.ProtoMember(1), global::System.ComponentModel.DefaultValue(false)]
    public bool setterNeeded
    {
      get => __pbn__setterNeeded ?? false;
      set => __pbn__setterNeeded = value;
    }
    public bool ShouldSerializesetterNeeded() => __pbn__setterNeeded != null;
    public void ResetsetterNeeded() => __pbn__setterNeeded = null;

    /// <summary>
    /// Has no DefaultValue attribute, unlike the boolean above it. The getter still yields 0 when
    /// unset, and ShouldSerializesetterDraftAngle still decides whether the field is written.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2)]
    public double setterDraftAngle
    {
      get => __pbn__setterDraftAngle ?? default(double);
      set => __pbn__setterDraftAngle = value;
    }
    public bool ShouldSerializesetterDraftAngle() => __pbn__setterDraftAngle != null;
    public void ResetsetterDraftAngle() => __pbn__setterDraftAngle = null;

    /// <summary>
    /// Unset reads as the empty string, so an explicit "" and an absent field look alike through
    /// the getter.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3), global::System.ComponentModel.DefaultValue("")]
    public string setterInternal
    {
      get => __pbn__setterInternal ?? "";
      set => __pbn__setterInternal = value;
    }
    public bool ShouldSerializesetterInternal() => __pbn__setterInternal != null;
    public void ResetsetterInternal() => __pbn__setterInternal = null;

    [global::ProtoBuf.ProtoMember(4)]
    public int setterLayersBelow
    {
      get => __pbn__setterLayersBelow ?? default(int);
      set => __pbn__setterLayersBelow = value;
    }
    public bool ShouldSerializesetterLayersBelow() => __pbn__setterLayersBelow != null;
    public void ResetsetterLayersBelow() => __pbn__setterLayersBelow = null;

    /// <summary>
    /// Held as text, so this class does no numeric check on it. Whatever string is assigned is sent
    /// unchanged.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5), global::System.ComponentModel.DefaultValue("")]
    public string setterMaxHeight
    {
      get => __pbn__setterMaxHeight ?? "";
      set => __pbn__setterMaxHeight = value;
    }
    public bool ShouldSerializesetterMaxHeight() => __pbn__setterMaxHeight != null;
    public void ResetsetterMaxHeight() => __pbn__setterMaxHeight = null;

    [global::ProtoBuf.ProtoMember(6)]
    public double setterMinThickness
    {
      get => __pbn__setterMinThickness ?? default(double);
      set => __pbn__setterMinThickness = value;
    }
    public bool ShouldSerializesetterMinThickness() => __pbn__setterMinThickness != null;
    public void ResetsetterMinThickness() => __pbn__setterMinThickness = null;

    [global::ProtoBuf.ProtoMember(7)]
    public double setterTopHeight
    {
      get => __pbn__setterTopHeight ?? default(double);
      set => __pbn__setterTopHeight = value;
    }
    public bool ShouldSerializesetterTopHeight() => __pbn__setterTopHeight != null;
    public void ResetsetterTopHeight() => __pbn__setterTopHeight = null;

    [global::ProtoBuf.ProtoMember(8)]
    public double setterXYOffset
    {
      get => __pbn__setterXYOffset ?? default(double);
      set => __pbn__setterXYOffset = value;
    }
    public bool ShouldSerializesetterXYOffset() => __pbn__setterXYOffset != null;
    public void ResetsetterXYOffset() => __pbn__setterXYOffset = null;
  }

  /// <summary>
  /// Wall settings on fields 1 to 11. Several of them have non-zero fallbacks, so an empty message
  /// does not read as all zeros.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class StabilizerInfo : global::ProtoBuf.IExtensible
  {
    
    /// <summary>
    /// The backing fields follow; the contact-point list near the end of this block is exposed
    /// later as field 10.
    /// </summary>
    private global::ProtoBuf.IExtension __pbn__extensionData;

    private double? __pbn__wall_start_z;

    private double? __pbn__wall_cycle_length;

    private bool? __pbn__wall_flat_back;
    private double? __pbn__wall_depth;

    private double? __pbn__wall_penetration;

    private double? __pbn__wall_curve_width;

    private double? __pbn__wall_penetration_interval;

    private double? __pbn__wall_start_height;

    private double? __pbn__wall_non_contact_gap;

    private double? __pbn__wall_contact_interval;
    /// <summary>
    /// Get-only list that backs wall_contact_points and is filled in place during deserialization.
    /// </summary>
    private readonly List<Vector> _wall_contact_points = new List<Vector>();

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);

    [global::ProtoBuf.ProtoMember(1)]
    public double wall_start_z
    {
      get => __pbn__wall_start_z ?? default(double);
      set => __pbn__wall_start_z = value;
    }
    public bool ShouldSerializewall_start_z() => __pbn__wall_start_z != null;
    public void Resetwall_start_z() => __pbn__wall_start_z = null;

    [global::ProtoBuf.ProtoMember(2)]
    public double wall_cycle_length
    {
      get => __pbn__wall_cycle_length ?? default(double);
      set => __pbn__wall_cycle_length = value;
    }
    public bool ShouldSerializewall_cycle_length() => __pbn__wall_cycle_length != null;
    public void Resetwall_cycle_length() => __pbn__wall_cycle_length = null;

    [global::ProtoBuf.ProtoMember(3), global::System.ComponentModel.DefaultValue(false)]
    public bool wall_flat_back
    {
      get => __pbn__wall_flat_back ?? false;
      set => __pbn__wall_flat_back = value;
    }
    public bool ShouldSerializewall_flat_back() => __pbn__wall_flat_back != null;
    public void Resetwall_flat_back() => __pbn__wall_flat_back = null;

    /// <summary>
    /// An unset depth reads as 2, and the DefaultValue attribute matches that fallback. Setting 2
    /// explicitly still causes it to be written.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4), global::System.ComponentModel.DefaultValue(2D)]
    public double wall_depth
    {
      get => __pbn__wall_depth ?? 2D;
      set => __pbn__wall_depth = value;
    }
    public bool ShouldSerializewall_depth() => __pbn__wall_depth != null;
    public void Resetwall_depth() => __pbn__wall_depth = null;

    /// <summary>
    /// Fallback of 0.005 when unset. Reset returns the getter to this value, not to 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5), global::System.ComponentModel.DefaultValue(0.005D)]
    public double wall_penetration
    {
      get => __pbn__wall_penetration ?? 0.005D;
      set => __pbn__wall_penetration = value;
    }
    public bool ShouldSerializewall_penetration() => __pbn__wall_penetration != null;
    public void Resetwall_penetration() => __pbn__wall_penetration = null;

    /// <summary>
    /// Fallback of 0.02 when unset.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6), global::System.ComponentModel.DefaultValue(0.02D)]
    public double wall_curve_width
    {
      get => __pbn__wall_curve_width ?? 0.02D;
      set => __pbn__wall_curve_width = value;
    }
    public bool ShouldSerializewall_curve_width() => __pbn__wall_curve_width != null;
    public void Resetwall_curve_width() => __pbn__wall_curve_width = null;

    [global::ProtoBuf.ProtoMember(7), global::System.ComponentModel.DefaultValue(default(double))]
    public double wall_penetration_interval
    {
      get => __pbn__wall_penetration_interval ?? default(double);
      set => __pbn__wall_penetration_interval = value;
    }
    public bool ShouldSerializewall_penetration_interval() => __pbn__wall_penetration_interval != null;
    public void Resetwall_penetration_interval() => __pbn__wall_penetration_interval = null;

    [global::ProtoBuf.ProtoMember(8), global::System.ComponentModel.DefaultValue(default(double))]
    public double wall_start_height
    {
      get => __pbn__wall_start_height ?? default(double);
      set => __pbn__wall_start_height = value;
    }
    public bool ShouldSerializewall_start_height() => __pbn__wall_start_height != null;
    public void Resetwall_start_height() => __pbn__wall_start_height = null;

    /// <summary>
    /// Fallback of 0.015 when unset. A message that never carried field 9 still reports a non-zero
    /// gap.
    /// </summary>
    [global::ProtoBuf.ProtoMember(9), global::System.ComponentModel.DefaultValue(0.015D)]
    public double wall_non_contact_gap
    {
      get => __pbn__wall_non_contact_gap ?? 0.015D;
      set => __pbn__wall_non_contact_gap = value;
    }
    public bool ShouldSerializewall_non_contact_gap() => __pbn__wall_non_contact_gap != null;
    public void Resetwall_non_contact_gap() => __pbn__wall_non_contact_gap = null;

    /// <summary>
    /// Repeated field 10. Its declaration order among the scalars has no effect, because the wire
    /// number fixes its place in the message.
    /// </summary>
    [global::ProtoBuf.ProtoMember(10)]
    public List<Vector> wall_contact_points => _wall_contact_points;

    /// <summary>
    /// Field 11 has no DefaultValue attribute and falls back to 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(11)]
    public double wall_contact_interval
    {
      get => __pbn__wall_contact_interval ?? default(double);
      set => __pbn__wall_contact_interval = value;
    }
    public bool ShouldSerializewall_contact_interval() => __pbn__wall_contact_interval != null;
    public void Resetwall_contact_interval() => __pbn__wall_contact_interval = null;
  }

  /// <summary>
  /// A pin entry: two text identifiers, a list of centre points and two diameters.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class AnchorPinInfo : global::ProtoBuf.IExtensible
  {
    
    private global::ProtoBuf.IExtension __pbn__extensionData;

    private string __pbn__featureId;

    private string __pbn__displayName;
    /// <summary>
    /// Backs centerPoints (field 3), which is filled by appending during deserialization.
    /// </summary>
    private readonly List<Vector3> _centerPoints = new List<Vector3>();

    private double? __pbn__topDiameter;

    private double? __pbn__bottomDiameter;

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);

    [global::ProtoBuf.ProtoMember(1), global::System.ComponentModel.DefaultValue("")]
    public string featureId
    {
      // An absent identifier reads as "". Code that needs to know whether one was sent should call
      // ShouldSerializefeatureId.
      get => __pbn__featureId ?? "";
      set => __pbn__featureId = value;
    }
    public bool ShouldSerializefeatureId() => __pbn__featureId != null;
    public void ResetfeatureId() => __pbn__featureId = null;

    [global::ProtoBuf.ProtoMember(2), global::System.ComponentModel.DefaultValue("")]
    public string displayName
    {
      get => __pbn__displayName ?? "";
      set => __pbn__displayName = value;
    }
    public bool ShouldSerializedisplayName() => __pbn__displayName != null;
    public void ResetdisplayName() => __pbn__displayName = null;

    [global::ProtoBuf.ProtoMember(3)]
    public List<Vector3> centerPoints => _centerPoints;

    [global::ProtoBuf.ProtoMember(4)]
    public double topDiameter
    {
      // An absent diameter reads as 0, so a zero from the getter does not prove that a diameter
      // was sent.
      get => __pbn__topDiameter ?? default(double);
      set => __pbn__topDiameter = value;
    }
    public bool ShouldSerializetopDiameter() => __pbn__topDiameter != null;
    public void ResettopDiameter() => __pbn__topDiameter = null;

    [global::ProtoBuf.ProtoMember(5)]
    public double bottomDiameter
    {
      get => __pbn__bottomDiameter ?? default(double);
      set => __pbn__bottomDiameter = value;
    }
    public bool ShouldSerializebottomDiameter() => __pbn__bottomDiameter != null;
    public void ResetbottomDiameter() => __pbn__bottomDiameter = null;
  }

  /// <summary>
  /// Settings for one extruder: a layer height, a material message, a tip label and a temperature
  /// offset.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class ExtruderInfo : global::ProtoBuf.IExtensible
  {
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    private double? __pbn__sliceHeight;
    private string __pbn__tip;
    /// <summary>
    /// The only single-precision backing field in this file. Values assigned here are stored as
    /// float, not double.
    /// </summary>
    private float? __pbn__temperatureOffset;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);

    [global::ProtoBuf.ProtoMember(1)]
    public double sliceHeight
    {
      get => __pbn__sliceHeight ?? default(double);
      set => __pbn__sliceHeight = value;
    }
    public bool ShouldSerializesliceHeight() => __pbn__sliceHeight != null;
    public void ResetsliceHeight() => __pbn__sliceHeight = null;

    /// <summary>
    /// Nested message on field 2. It is null when absent, so callers must check it before reading
    /// its members.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2)]
    public MaterialDefinition material { get; set; }

    [global::ProtoBuf.ProtoMember(3), global::System.ComponentModel.DefaultValue("")]
    public string tip
    {
      get => __pbn__tip ?? "";
      set => __pbn__tip = value;
    }
    public bool ShouldSerializetip() => __pbn__tip != null;
    public void Resettip() => __pbn__tip = null;

    [global::ProtoBuf.ProtoMember(4)]
    public float temperatureOffset
    {
      // An unset offset reads as 0, the same as an offset that was explicitly set to 0.
      get => __pbn__temperatureOffset ?? default(float);
      set => __pbn__temperatureOffset = value;
    }
    public bool ShouldSerializetemperatureOffset() => __pbn__temperatureOffset != null;
    public void ResettemperatureOffset() => __pbn__temperatureOffset = null;
  }

  /// <summary>
  /// Declares only wire fields 3 and 4. Data that arrives under other numbers is kept in the
  /// extension object and is not exposed as a property.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class GenerateCmbResponse : global::ProtoBuf.IExtensible
  {
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);

    /// <summary>
    /// Null when the message carried no field 3.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3)]
    public CmbInfo cmbInfo { get; set; }

    private readonly List<DiagnosticInfo> _diagnostic_info = new List<DiagnosticInfo>();
    [global::ProtoBuf.ProtoMember(4)]
    public List<DiagnosticInfo> diagnostic_info => _diagnostic_info;
  }

  /// <summary>
  /// Request on fields 1 to 4: a printer type, a list of file paths, a height given as text and a
  /// part type.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class GeneratePurgePartRequest : global::ProtoBuf.IExtensible
  {
    
    private global::ProtoBuf.IExtension __pbn__extensionData;

    private PrinterType? __pbn__printerType;

    private string __pbn__PurgePartHeight;
    private readonly List<string> _cmbFilePaths = new List<string>();

    private PurgePartType? __pbn__purgePartType;

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);

    [global::ProtoBuf.ProtoMember(1), global::System.ComponentModel.DefaultValue(PrinterType.bst1230)]
    public PrinterType printerType
    {
      // An unset printer type reads as PrinterType.bst1230, so an empty request still reports a
      // printer type.
      get => __pbn__printerType ?? PrinterType.bst1230;
      set => __pbn__printerType = value;
    }
    public bool ShouldSerializeprinterType() => __pbn__printerType != null;
    public void ResetprinterType() => __pbn__printerType = null;

    /// <summary>
    /// Declared before field 2. The wire order follows the member numbers, not the order of
    /// declaration.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3), global::System.ComponentModel.DefaultValue("")]
    public string PurgePartHeight
    {
      get => __pbn__PurgePartHeight ?? "";
      set => __pbn__PurgePartHeight = value;
    }
    public bool ShouldSerializePurgePartHeight() => __pbn__PurgePartHeight != null;
    public void ResetPurgePartHeight() => __pbn__PurgePartHeight = null;

    /// <summary>
    /// Repeated string field 2, created empty with the object.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2)]
    public List<string> cmbFilePaths => _cmbFilePaths;

    [global::ProtoBuf.ProtoMember(4), global::System.ComponentModel.DefaultValue(PurgePartType.None)]
    public PurgePartType purgePartType
    {
      // An unset part type reads as PurgePartType.None, and ResetpurgePartType returns it to that
      // value.
      get => __pbn__purgePartType ?? PurgePartType.None;
      set => __pbn__purgePartType = value;
    }
    public bool ShouldSerializepurgePartType() => __pbn__purgePartType != null;
    public void ResetpurgePartType() => __pbn__purgePartType = null;
  }

  /// <summary>
  /// Response holding one file path (field 1) and diagnostics (field 4).
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class GeneratePurgePartResponse : global::ProtoBuf.IExtensible
  {
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    /// <summary>
    /// Parameterless constructor. All state comes from the field initializers, so the diagnostic
    /// list already exists when this body runs.
    /// </summary>
    public GeneratePurgePartResponse()
    {
    }
    private string __pbn__filepath;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);

    [global::ProtoBuf.ProtoMember(1), global::System.ComponentModel.DefaultValue("")]
    public string filepath
    {
      // An absent path reads as the empty string, not null, so callers cannot test for null to
      // find a missing path.
      get => __pbn__filepath ?? "";
      set => __pbn__filepath = value;
    }
    public bool ShouldSerializefilepath() => __pbn__filepath != null;
    public void Resetfilepath() => __pbn__filepath = null;

    private readonly List<DiagnosticInfo> _diagnostic_info = new List<DiagnosticInfo>();
    /// <summary>
    /// Field 4 follows field 1 with no members numbered 2 or 3. Data sent under those numbers goes
    /// to the extension object.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4)]
    public List<DiagnosticInfo> diagnostic_info => _diagnostic_info;
  }
}
