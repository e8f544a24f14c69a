/*
 * Stores a box size as width, depth and height and compares two sizes axis by axis within a fixed
 * tolerance.
 */
using System;

namespace Telnedex.Model
{
    public struct Volume : IEquatable<Volume>
    {
        public const double Tolerance = 0.001;

        public static bool WithinTolerance(double v1, double v2)
        {
            // Example: 1.0 and 1.0005 differ by 0.0005, under 0.001, so they count as equal; a
            // difference of exactly 0.001 does not.
            return Math.Abs(v1 - v2) < Tolerance;
        }

        public Volume(double[] vector) : this()
        {
            // Reads elements 0, 1 and 2 as width, depth and height; a shorter array throws
            // IndexOutOfRangeException and extra elements are ignored.
            Width = vector[0];
            Depth = vector[1];
            Height = vector[2];
        }

        public double Width
        {
            get;
            set;
        }

        public double Depth
        {
            get;
            set;
        }

        public double Height
        {
            get;
            set;
        }

        public bool Equals(Volume v)
        {
            return WithinTolerance(v.Width, Width) && WithinTolerance(v.Depth, Depth) &&
                   WithinTolerance(v.Height, Height);
        }
    }
}
