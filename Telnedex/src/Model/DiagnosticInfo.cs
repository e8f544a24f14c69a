/*
 * A protobuf-net message that carries one diagnostic: a severity, a status code and text, a
 * display name and an error category, plus optional location details such as points, heights,
 * contour and layer numbers, a bounding box and three free-form string parameters. Each scalar
 * field keeps a nullable backing field, so the object records whether a value was ever assigned.
 * The public getter hides this by returning a default, while the ShouldSerialize and Reset methods
 * let protobuf-net and callers see and clear that presence. Wire fields that the contract doesn't
 * declare are held in the extension object, so they survive decoding and re-encoding.
 */
using ProtoBuf;
using System.ComponentModel;

namespace Telnedex.Model
{
  [global::ProtoBuf.ProtoContract(Name = @"DiagnosticInfo")]
  public class DiagnosticInfo : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Holds wire fields that match no member here. GetExtensionObject creates it lazily when
    /// createIfMissing is true and otherwise leaves it null.
    /// </summary>
    private global::ProtoBuf.IExtension __pbn__extensionData;

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return global::ProtoBuf.Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Null means the field is absent. Presence is tracked apart from the value. Setting
    /// SEVERITY_UNDEFINED explicitly still makes ShouldSerializeseverity return true, so the field
    /// is written. An unset field returns the same value from the getter but is left out.
    /// </summary>
    private DiagnosticInfoSeverity? __pbn__severity;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"severity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [DefaultValue(DiagnosticInfoSeverity.SEVERITY_UNDEFINED)]
    public DiagnosticInfoSeverity severity
    {
      get { return __pbn__severity ?? DiagnosticInfoSeverity.SEVERITY_UNDEFINED; }
      set { __pbn__severity = value; }
    }

    /// <summary>
    /// protobuf-net finds this method by its naming convention and uses it to decide whether to
    /// write the member. It reports whether a value was assigned, not whether the value differs
    /// from the default.
    /// </summary>
    public bool ShouldSerializeseverity()
    {
      return __pbn__severity != null;
    }

    /// <summary>
    /// Returns the field to the unset state. Afterwards the getter yields SEVERITY_UNDEFINED and
    /// nothing is written for tag 1.
    /// </summary>
    public void Resetseverity()
    {
      __pbn__severity = null;
    }

    private DiagnosticInfoStatusCode? __pbn__status_code;

    /// <summary>
    /// Tags 1 to 5 and 17 to 28 identify the fields on the wire. Changing any of them stops this
    /// class from reading data that was encoded with the old numbers.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"status_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [DefaultValue(DiagnosticInfoStatusCode.SUCCESS)]
    public DiagnosticInfoStatusCode status_code
    {
      get { return __pbn__status_code ?? DiagnosticInfoStatusCode.SUCCESS; }
      set { __pbn__status_code = value; }
    }

    public bool ShouldSerializestatus_code()
    {
      return __pbn__status_code != null;
    }

    public void Resetstatus_code()
    {
      __pbn__status_code = null;
    }

    /// <summary>
    /// Assigning null through the setter has the same effect as Resetstatus_description. The getter
    /// turns null into an empty string, so a caller that must tell unset from empty has to use
    /// ShouldSerializestatus_description.
    /// </summary>
    private string __pbn__status_description;

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"status_description", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue("")]
    public string status_description
    {
      get { return __pbn__status_description ?? ""; }
      set { __pbn__status_description = value; }
    }

    public bool ShouldSerializestatus_description()
    {
      return __pbn__status_description != null;
    }

    public void Resetstatus_description()
    {
      __pbn__status_description = null;
    }

    private string __pbn__display_name;

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"display_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue("")]
    public string display_name
    {
      get { return __pbn__display_name ?? ""; }
      set { __pbn__display_name = value; }
    }

    public bool ShouldSerializedisplay_name()
    {
      return __pbn__display_name != null;
    }

    public void Resetdisplay_name()
    {
      __pbn__display_name = null;
    }

    private DiagnosticInfoErrorCategory? __pbn__error_category;

    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"error_category", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [DefaultValue(DiagnosticInfoErrorCategory.ERROR_CATEGORY_NONE)]
    public DiagnosticInfoErrorCategory error_category
    {
      get { return __pbn__error_category ?? DiagnosticInfoErrorCategory.ERROR_CATEGORY_NONE; }
      set { __pbn__error_category = value; }
    }

    public bool ShouldSerializeerror_category()
    {
      return __pbn__error_category != null;
    }

    public void Reseterror_category()
    {
      __pbn__error_category = null;
    }

    /// <summary>
    /// Unlike the scalar fields, the point and bounding-box members have no backing field, no
    /// default and no ShouldSerialize/Reset pair. Their getters return exactly what was last
    /// assigned.
    /// </summary>
    [global::ProtoBuf.ProtoMember(17)]
    public Vector point_xy_1 { get; set; }

    [global::ProtoBuf.ProtoMember(18)]
    public Vector point_xy_2 { get; set; }

    [global::ProtoBuf.ProtoMember(19)]
    public Vector3 point_xyz_1 { get; set; }

    [global::ProtoBuf.ProtoMember(20)]
    public Vector3 point_xyz_2 { get; set; }

    /// <summary>
    /// An unset value reads as 0, so through the getter a coordinate of exactly 0 looks the same as
    /// a missing one. Only ShouldSerializez_1 tells them apart.
    /// </summary>
    private double? __pbn__z_1;

    [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name = @"z_1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public double z_1
    {
      get { return __pbn__z_1 ?? 0; }
      set { __pbn__z_1 = value; }
    }

    public bool ShouldSerializez_1()
    {
      return __pbn__z_1 != null;
    }

    public void Resetz_1()
    {
      __pbn__z_1 = null;
    }

    private double? __pbn__z_2;

    [global::ProtoBuf.ProtoMember(22, IsRequired = false, Name = @"z_2", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public double z_2
    {
      get { return __pbn__z_2 ?? 0; }
      set { __pbn__z_2 = value; }
    }

    public bool ShouldSerializez_2()
    {
      return __pbn__z_2 != null;
    }

    public void Resetz_2()
    {
      __pbn__z_2 = null;
    }

    /// <summary>
    /// contour_number and layer_number both read as 0 when unset. As with the other scalars,
    /// presence shows only through their ShouldSerialize methods.
    /// </summary>
    private int? __pbn__contour_number;

    [global::ProtoBuf.ProtoMember(23, IsRequired = false, Name = @"contour_number", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int contour_number
    {
      get { return __pbn__contour_number ?? 0; }
      set { __pbn__contour_number = value; }
    }

    public bool ShouldSerializecontour_number()
    {
      return __pbn__contour_number != null;
    }

    public void Resetcontour_number()
    {
      __pbn__contour_number = null;
    }

    private int? __pbn__layer_number;

    [global::ProtoBuf.ProtoMember(24, IsRequired = false, Name = @"layer_number", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int layer_number
    {
      get { return __pbn__layer_number ?? 0; }
      set { __pbn__layer_number = value; }
    }

    public bool ShouldSerializelayer_number()
    {
      return __pbn__layer_number != null;
    }

    public void Resetlayer_number()
    {
      __pbn__layer_number = null;
    }

    /// <summary>
    /// Behaves like the point members: stored as assigned, with no default put in its place.
    /// </summary>
    [global::ProtoBuf.ProtoMember(25)]
    public BoundingBox bounding_box { get; set; }

    /// <summary>
    /// The three optional_param strings follow the same pattern as status_description. Unset reads
    /// as an empty string, and only ShouldSerialize shows whether a value was assigned.
    /// </summary>
    private string __pbn__optional_param1;

    [global::ProtoBuf.ProtoMember(26, IsRequired = false, Name = @"optional_param1", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue("")]
    public string optional_param1
    {
      get { return __pbn__optional_param1 ?? ""; }
      set { __pbn__optional_param1 = value; }
    }

    public bool ShouldSerializeoptional_param1()
    {
      return __pbn__optional_param1 != null;
    }

    public void Resetoptional_param1()
    {
      __pbn__optional_param1 = null;
    }

    private string __pbn__optional_param2;

    [global::ProtoBuf.ProtoMember(27, IsRequired = false, Name = @"optional_param2", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue("")]
    public string optional_param2
    {
      get { return __pbn__optional_param2 ?? ""; }
      set { __pbn__optional_param2 = value; }
    }

    public bool ShouldSerializeoptional_param2()
    {
      return __pbn__optional_param2 != null;
    }

    public void Resetoptional_param2()
    {
      __pbn__optional_param2 = null;
    }

    private string __pbn__optional_param3;

    [global::ProtoBuf.ProtoMember(28, IsRequired = false, Name = @"optional_param3", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue("")]
    public string optional_param3
    {
      get { return __pbn__optional_param3 ?? ""; }
      set { __pbn__optional_param3 = value; }
    }

    public bool ShouldSerializeoptional_param3()
    {
      return __pbn__optional_param3 != null;
    }

    public void Resetoptional_param3()
    {
      __pbn__optional_param3 = null;
    }
  }
}
