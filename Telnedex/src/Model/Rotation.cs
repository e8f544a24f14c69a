/*
 * Holds rotation components about x, y and z as a protobuf-net message. Each component is a
 * double? that reads as 0.0 when unset, so callers see an unset component and an explicit zero as
 * the same value. Only the ShouldSerialize methods tell them apart, and those decide whether the
 * value goes on the wire. The Reset methods return a component to unset. Vector3 differs here: its
 * unset coordinates read as -1.0.
 */
using ProtoBuf;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
namespace Telnedex.Model
{
  [ProtoContract(Name = "Rotation")]
  public class Rotation : IExtensible
  {
    private IExtension __pbn__extensionData;
    private double? __pbn__x;
    private double? __pbn__y;
    private double? __pbn__z;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);
    }

    [ProtoMember(1)]
    [DefaultValue(0.0)]
    public double x
    {
      get
      {
        return this.__pbn__x ?? 0.0;
      }
      set
      {
        this.__pbn__x = new double?(value);
      }
    }

    public bool ShouldSerializex()
    {
      return this.__pbn__x.HasValue;
    }

    public void Resetx()
    {
      this.__pbn__x = new double?();
    }

    [ProtoMember(2)]
    [DefaultValue(0.0)]
    public double y
    {
      get
      {
        return this.__pbn__y ?? 0.0;
      }
      set
      {
        this.__pbn__y = new double?(value);
      }
    }

    public bool ShouldSerializey()
    {
      return this.__pbn__y.HasValue;
    }

    public void Resety()
    {
      this.__pbn__y = new double?();
    }

    [ProtoMember(3)]
    [DefaultValue(0.0)]
    public double z
    {
      get
      {
        return this.__pbn__z ?? 0.0;
      }
      set
      {
        this.__pbn__z = new double?(value);
      }
    }

    public bool ShouldSerializez()
    {
      return this.__pbn__z.HasValue;
    }

    public void Resetz()
    {
      this.__pbn__z = new double?();
    }
  }
}
