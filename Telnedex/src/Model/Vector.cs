/*
 * Represents a 2D point or size as a protobuf-net message, with arithmetic, formatting, and an
 * equality comparer. Coordinates read as -1.0 when unset. Plus, Minus, Max and Clone all go
 * through the getters and the two-argument constructor, so their results always have both
 * coordinates set. XYComparer compares coordinates through SliceHeightUtils.Equals. Because every
 * Vector gets the same hash, a HashSet or Dictionary built with it checks entries one by one.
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
  [ProtoContract(Name = "Vector")]
  public class Vector : IExtensible
  {
    private IExtension __pbn__extensionData;
    private double? __pbn__x;
    private double? __pbn__y;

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

    public static string ToPrintable(Vector vector)
    {
      // A null vector prints "{}". Vector(2, 3.5) prints "{ X:2 Y:3.5}" in the current culture, so
      // the decimal separator can vary between machines.
      return vector == null ? "{}" : "{ X:" + vector.x.ToString() + " Y:" + vector.y.ToString() + "}";
    }

    public override string ToString()
    {
      return Vector.ToPrintable(this);
    }

    public string ToSpaceSeparated()
    {
      // "R" with the invariant culture gives round-trippable text with a dot separator. For
      // example, Vector(0.1, -2) yields "0.1 -2".
      return this.x.ToString("R", CultureInfo.InvariantCulture) + " " + this.y.ToString("R", CultureInfo.InvariantCulture);
    }

    public Vector(double x, double y)
    {
      this.x = x;
      this.y = y;
    }

    public Vector()
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Vector Plus(Vector other)
    {
      // other must not be null. Neither operand is modified, and a new Vector is returned.
      return new Vector(this.x + other.x, this.y + other.y);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Vector Minus(Vector other)
    {
      return new Vector(this.x - other.x, this.y - other.y);
    }

    public static Vector Max(Vector towerSize, Vector baseSize)
    {
      // Takes the maximum of each component separately rather than picking one whole vector.
      // Max((3, 1), (2, 4)) is (3, 4).
      return new Vector(Math.Max(towerSize.x, baseSize.x), Math.Max(towerSize.y, baseSize.y));
    }

    public Vector Clone()
    {
      // Unset coordinates become an explicit -1.0 in the copy.
      return new Vector(this.x, this.y);
    }

    public static readonly IEqualityComparer<Vector> XYComparer = new Vector.XYEqualityComparer();

    private sealed class XYEqualityComparer : IEqualityComparer<Vector>
    {
      public bool Equals(Vector a, Vector b)
      {
        // The same reference, including both arguments being null, counts as equal.
        if (a == b)
          return true;
        // A subclass instance never equals a plain Vector, which keeps Equals consistent with the
        // type-based hash.
        if (a == null || b == null || a.GetType() != b.GetType())
          return false;
        // Both coordinates must pass SliceHeightUtils.Equals. Unset coordinates take part as -1.0.
        return SliceHeightUtils.Equals(a.x, b.x) && SliceHeightUtils.Equals(a.y, b.y);
      }

      public int GetHashCode(Vector obj)
      {
        // The tolerant Equals cannot be matched by hashing the coordinates, so the hash depends
        // only on the exact type; dictionary and set lookups then fall back to Equals.
        return obj == null ? 0 : obj.GetType().GetHashCode();
      }
    }
  }
}
