/*
 * Places one item with protobuf-net: it points at a cmb file path and gives a 2D offset, a
 * rotation about Z, and a rotation contour shift. The string and double fields track whether they
 * were set, while the two Vector members are null until assigned.
 */
using ProtoBuf;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
namespace Telnedex.Model
{
  [ProtoContract(Name = "PlacementInfo")]
  public class PlacementInfo : IExtensible
  {
    private IExtension __pbn__extensionData;
    private string __pbn__cmbFilePath;
    private double? __pbn__rotationInZ;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);
    }

    [ProtoMember(1)]
    [DefaultValue("")]
    public string cmbFilePath
    {
      get
      {
        return this.__pbn__cmbFilePath ?? "";
      }
      set
      {
        this.__pbn__cmbFilePath = value;
      }
    }

    public bool ShouldSerializecmbFilePath()
    {
      return this.__pbn__cmbFilePath != null;
    }

    public void ResetcmbFilePath()
    {
      this.__pbn__cmbFilePath = null;
    }

    /// <summary>
    /// Because this is a reference type, it stays null and unwritten until assigned. Unlike the
    /// string and double fields, it has no ShouldSerialize or Reset pair.
    /// </summary>
    [ProtoMember(2)]
    public Vector offsets { get; set; }

    [ProtoMember(3)]
    [DefaultValue(0.0)]
    public double rotationInZ
    {
      get
      {
        // Unset reads as 0.0, the same as an explicit zero. Only ShouldSerializerotationInZ tells
        // the two apart.
        return this.__pbn__rotationInZ ?? 0.0;
      }
      set
      {
        this.__pbn__rotationInZ = new double?(value);
      }
    }

    public bool ShouldSerializerotationInZ()
    {
      return this.__pbn__rotationInZ.HasValue;
    }

    public void ResetrotationInZ()
    {
      this.__pbn__rotationInZ = new double?();
    }

    /// <summary>
    /// Also null until assigned. Callers reading a deserialized message must allow for that.
    /// </summary>
    [ProtoMember(4)]
    public Vector rotationContourShift { get; set; }
  }
}
