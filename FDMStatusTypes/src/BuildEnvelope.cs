/*
 * Describes a build volume by width, depth and height plus two gutter values, and gives it value
 * equality and an ordering. Equality compares all five fields exactly, while ordering ranks by
 * Volume and then BaseArea, so the gutters never affect order. The comparison operators all route
 * through Equals and CompareTo.
 */
namespace FDMStatusTypes
{
    public class BuildEnvelope : System.IEquatable<BuildEnvelope>, System.IComparable<BuildEnvelope>
    {
        public double Width { get; set; }

        public double Depth { get; set; }

        public double Height { get; set; }

        public double GutterX { get; set; }

        public double GutterY { get; set; }

        public BuildEnvelope()
        {
        }

        public BuildEnvelope(double width, double depth, double height, double gutterX, double gutterY)
        {
            Width = width;
            Depth = depth;
            Height = height;
            GutterX = gutterX;
            GutterY = gutterY;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as BuildEnvelope);
        }

        public override int GetHashCode()
        {
            // XOR of the same five field hashes that Equals compares keeps equal envelopes on
            // equal hashes.
            return Width.GetHashCode() ^ Depth.GetHashCode() ^ Height.GetHashCode() ^ GutterX.GetHashCode() ^ GutterY.GetHashCode();
        }

        public static bool operator ==(BuildEnvelope b1, BuildEnvelope b2)
        {
            // Two nulls are equal, a null left side equals only null, and a non-null left side
            // defers to Equals, which returns false for a null right side.
            if (ReferenceEquals(b1, null))
            {
                if (ReferenceEquals(b2, null))
                {
                    return true;
                }
                return false;
            }
            return b1.Equals(b2);
        }

        public static bool operator !=(BuildEnvelope b1, BuildEnvelope b2)
        {
            return !(b1 == b2);
        }

        public static bool operator <(BuildEnvelope b1, BuildEnvelope b2)
        {
            // A null left side is never less than anything; a null right side makes CompareTo
            // return 1, so the result is false there too.
            if (ReferenceEquals(b1, null))
            {
                return false;
            }
            if (b1.CompareTo(b2) >= 0)
            {
                return false;
            }
            return true;
        }

        public static bool operator >(BuildEnvelope b1, BuildEnvelope b2)
        {
            if (ReferenceEquals(b1, null))
            {
                return false;
            }
            if (b1.CompareTo(b2) <= 0)
            {
                return false;
            }
            return true;
        }

        public static bool operator <=(BuildEnvelope b1, BuildEnvelope b2)
        {
            // Equal envelopes compare as 0, which < rejects, so the == branch is what makes them
            // count as <=.
            return b1 < b2 || b1 == b2;
        }

        public static bool operator >=(BuildEnvelope b1, BuildEnvelope b2)
        {
            return b1 > b2 || b1 == b2;
        }

        public bool Equals(BuildEnvelope? benv)
        {
            if (ReferenceEquals(benv, null))
            {
                return false;
            }
            return Width == benv.Width && Depth == benv.Depth && Height == benv.Height && GutterX == benv.GutterX && GutterY == benv.GutterY;
        }

        public int CompareTo(BuildEnvelope? benv)
        {
            if (ReferenceEquals(benv, null))
            {
                return 1;
            }
            if (Equals(benv))
            {
                return 0;
            }
            // Ties on volume are broken by footprint: 10x10x5 and 20x10x2.5 both hold 500, but
            // base areas 100 and 200 make the first compare as -1. Matching volume and base area
            // return 0 even when the fields differ.
            if (Volume() == benv.Volume())
            {
                if (BaseArea() == benv.BaseArea())
                {
                    return 0;
                }
                if (BaseArea() > benv.BaseArea())
                {
                    return 1;
                }
                return -1;
            }
            if (Volume() > benv.Volume())
            {
                return 1;
            }
            return -1;
        }

        public double BaseArea()
        {
            return Width * Depth;
        }

        public override string ToString()
        {
            // Gutters are left out of the text, so two envelopes can print alike yet be unequal.
            return string.Format("(width={0}, depth={1}, height={2})", Width, Depth, Height);
        }

        public double Volume()
        {
            return BaseArea() * Height;
        }
    }
}
