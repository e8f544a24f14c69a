using System;
using System.Linq;
using Telnedex.Extensions;

namespace Telnedex.Units
{
    [Serializable]
    public class Dimension
    {
        /// <summary>
        /// When the JSON file is loaded, the key of this dimension, for example Time, Energy or Angle
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The formula written out for the earch, eg B*H+C*H+D*D 
        /// </summary>
        public string Formula { get; private set; }

        /// <summary>
        /// Array of exponents, where the zeroth item, for example, is the exponent for Meters.
        /// </summary>
        public short[] Exponents { get; private set; }

        /// <summary>
        /// Collection of Units, where the Unit measurement would be a Dimension with this specific Exponent configuration
        /// </summary>
        public UnitCollection Units { get; private set; }

        public string DefaultUnit { get; set; }

        /// <summary>
        /// Only Exponents are compared; Name, Formula and Units are ignored. Two dimensions with
        /// different names but the same exponents are therefore equal.
        /// </summary>
        public static bool operator ==(Dimension d1, Dimension d2)
        {
            if (ReferenceEquals(d1, d2)) { return true; }
            // The cast to object avoids calling this operator again, which would recurse.
            if ((object)d1 == null || (object)d2 == null) { return false; }

            var areEqual = true;
            // Arrays of different lengths are never equal. Otherwise every position must match.
            if (d1.Exponents.Count() != d2.Exponents.Count())
            {
                areEqual = false;
            }
            else
            {
                for (short j = 0; j < d1.Exponents.Count(); j++)
                {

                    if (d1.Exponents[j] != d2.Exponents[j])
                    {
                        areEqual = false;
                        break;
                    }
                }
            }
            return areEqual;
        }

        public static bool operator !=(Dimension d1, Dimension d2)
        {
            return !(d1 == d2);
        }

        /// <summary>
        /// Goes through the operator, so the same exponent-only rule holds for collections and
        /// other Equals callers.
        /// </summary>
        public override bool Equals(object otherDimension)
        {
            if (!(otherDimension is Dimension))
            {
                return false;
            }
            return this == (Dimension)otherDimension;
        }

        /// <summary>
        /// Built only from Exponents, which keeps the hash consistent with the equality operator.
        /// </summary>
        public override int GetHashCode()
        {
            return Exponents.ToByteArray().GetArrayHashCode();
        }

        public Dimension(string name, string formula, short m, short s, short kg, short A, short K, short cd, short mol, short rad, short sr)
        {
            Name = name;
            Formula = formula;

            // The array length comes from the DimensionExponents enum, but the writes below use
            // fixed indices 0 to 8. The enum must have at least nine names, or index 8 throws.
            int exponentCount = Enum.GetNames(typeof(DimensionExponents)).Length;
            Exponents = new short[exponentCount];

            // Position order is fixed as m, s, kg, A, K, cd, mol, rad, sr. Code that compares
            // exponent arrays relies on this order.
            Exponents[0] = m;
            Exponents[1] = s;
            Exponents[2] = kg;
            Exponents[3] = A;
            Exponents[4] = K;
            Exponents[5] = cd;
            Exponents[6] = mol;
            Exponents[7] = rad;
            Exponents[8] = sr;

            // Starts with an empty collection, so Contains returns false until units are added.
            Units = new UnitCollection();
        }
        public Dimension(string name, string formula, short m, short s, short kg, short A, short K, short cd, short mol, short rad, short sr, UnitCollection units)
            : this(name, formula, m, s, kg, A, K, cd, mol, rad, sr)
        {
            // Units from the caller replace the empty collection set by the chained constructor.
            Units = units;
        }

        public bool Contains(string unitName)
        {
            return Units.ContainsKey(unitName);
        }
    }
}
