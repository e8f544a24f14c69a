/*
 * Holds a min/max pair of doubles as a protobuf-net message. A bound that was never set reads as
 * -1.0, and the nullable backing fields record whether each bound was assigned.
 */
using ProtoBuf;
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
namespace Telnedex.Model
{
  [ProtoContract(Name = "Range")]
  public class Range : IExtensible
  {
    private IExtension __pbn__extensionData;
    private double? __pbn__min;
    private double? __pbn__max;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);
    }

    [ProtoMember(1)]
    [DefaultValue(-1.0)]
    public double min
    {
      get
      {
        return this.__pbn__min ?? -1.0;
      }
      set
      {
        this.__pbn__min = new double?(value);
      }
    }

    public bool ShouldSerializemin()
    {
      return this.__pbn__min.HasValue;
    }

    public void Resetmin()
    {
      this.__pbn__min = new double?();
    }

    [ProtoMember(2)]
    [DefaultValue(-1.0)]
    public double max
    {
      get
      {
        return this.__pbn__max ?? -1.0;
      }
      set
      {
        this.__pbn__max = new double?(value);
      }
    }

    public bool ShouldSerializemax()
    {
      return this.__pbn__max.HasValue;
    }

    public void Resetmax()
    {
      this.__pbn__max = new double?();
    }

    public Range(double min, double max)
    {
      // The constructor sets both bounds, so both ShouldSerialize methods return true and both
      // values are written.
      this.min = min;
      this.max = max;
    }

    public Range()
    {
    }

    public Range Clone()
    {
      // Copies through the getters, so an unset bound becomes an explicit -1.0 in the copy.
      // Cloning a new Range() gives min = max = -1.0, with both ShouldSerialize methods true.
      return new Range(this.min, this.max);
    }

    public static string ToPrintable(Range vector)
    {
      // A null range prints "{}". Range(1, 5) prints "{ Min:1 Max:5}", with the numbers formatted
      // in the current culture.
      return vector == null ? "{}" : "{ Min:" + vector.min.ToString() + " Max:" + vector.max.ToString() + "}";
    }

    public override string ToString()
    {
      return Range.ToPrintable(this);
    }
  }
}
