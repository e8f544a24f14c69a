/*
 * Mutable 3D vector of doubles, with a cross product and a normalization that each return a new
 * vector.
 */
using System;

namespace StlUtilities.Mathematics
{
    public class Vector3
    {
        public double X;
        public double Y;
        public double Z;

        public Vector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector3 Cross(Vector3 other)
        {
            // Right-handed cross product; for example (1,0,0)×(0,1,0) gives (0,0,1).
            return new Vector3(Y * other.Z - Z * other.Y, Z * other.X - X * other.Z, X * other.Y - Y * other.X);
        }

        /// <summary>
        /// A zero vector stays zero.
        /// </summary>
        public Vector3 Normalize()
        {
            double length = Math.Sqrt(X * X + Y * Y + Z * Z);
            // Only an exact zero length is special-cased; for example (3,0,4) has length 5 and
            // becomes (0.6,0,0.8).
            return length == 0 ? new Vector3(0, 0, 0) : new Vector3(X / length, Y / length, Z / length);
        }
    }
}
