/*
 * Represents a 3D point as a protobuf-net message, with arithmetic, formatting, and an equality
 * comparer. Coordinates read as -1.0 when unset, and each nullable backing field records whether
 * it was assigned. Plus, Minus, Max and Clone go through the getters and the three-argument
 * constructor, so every coordinate of their results is set. Despite its name, XYComparer checks x,
 * y and z, and it gives every Vector3 the same hash.
 */
using ProtoBuf;
using Telnedex.Utils;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
namespace Telnedex.Model
{
  [ProtoContract(Name = "Vector3")]
  public class Vector3 : IExtensible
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
    [DefaultValue(-1.0)]
    public double x
    {
      get
      {
        return this.__pbn__x ?? -1.0;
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
    [DefaultValue(-1.0)]
    public double y
    {
      get
      {
        return this.__pbn__y ?? -1.0;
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
    [DefaultValue(-1.0)]
    public double z
    {
      get
      {
        return this.__pbn__z ?? -1.0;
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

    public static string ToPrintable(Vector3 point)
    {
      // A null point prints "{}". Vector3(1, 2.5, 3) prints "{ X:1 Y:2.5 Z:3}" in the current
      // culture, so the decimal separator can vary.
      return point == null ? "{}" : "{ X:" + point.x.ToString() + " Y:" + point.y.ToString() + " Z:" + point.z.ToString() + "}";
    }

    public override string ToString()
    {
      return Vector3.ToPrintable(this);
    }

    public string ToSpaceSeparated()
    {
      // Uses invariant, round-trippable formatting, so the text parses back the same on any
      // machine. For example, Vector3(0.5, 1, -3) yields "0.5 1 -3".
      return this.x.ToString("R", CultureInfo.InvariantCulture) + " " + this.y.ToString("R", CultureInfo.InvariantCulture) + " " + this.z.ToString("R", CultureInfo.InvariantCulture);
    }

    public Vector3(double x, double y, double z)
    {
      this.x = x;
      this.y = y;
      this.z = z;
    }

    public Vector3()
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Vector3 Plus(Vector3 other)
    {
      // other must not be null. Neither operand is modified, and a new Vector3 is returned.
      return new Vector3(this.x + other.x, this.y + other.y, this.z + other.z);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Vector3 Minus(Vector3 other)
    {
      return new Vector3(this.x - other.x, this.y - other.y, this.z - other.z);
    }

    public static Vector3 Max(Vector3 lhs, Vector3 rhs)
    {
      // Takes the maximum of each component separately. Max((1, 5, 2), (4, 0, 2)) is (4, 5, 2).
      return new Vector3(Math.Max(lhs.x, rhs.x), Math.Max(lhs.y, rhs.y), Math.Max(lhs.z, rhs.z));
    }

    public Vector3 Clone()
    {
      // Unset coordinates become an explicit -1.0 in the copy, so all three ShouldSerialize
      // methods return true on it.
      return new Vector3(this.x, this.y, this.z);
    }

    public static readonly IEqualityComparer<Vector3> XYComparer = new Vector3.XYEqualityComparer();

    private sealed class XYEqualityComparer : IEqualityComparer<Vector3>
    {
      public bool Equals(Vector3 a, Vector3 b)
      {
        // The same reference, including both arguments being null, counts as equal.
        if (a == b)
          return true;
        // A subclass instance never equals a plain Vector3, which matches the type-based hash.
        if (a == null || b == null || a.GetType() != b.GetType())
          return false;
        // All three coordinates must pass SliceHeightUtils.Equals, z included. Unset coordinates
        // take part as -1.0.
        return SliceHeightUtils.Equals(a.x, b.x) && SliceHeightUtils.Equals(a.y, b.y) && SliceHeightUtils.Equals(a.z, b.z);
      }

      public int GetHashCode(Vector3 obj)
      {
        // Points that are equal within the tolerance may differ in their coordinates, so the hash
        // depends only on the runtime type.
        return obj == null ? 0 : obj.GetType().GetHashCode();
      }
    }
  }
}
