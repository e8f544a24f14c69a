/*
 * Mutable 3D point in double precision. Subtracting another point gives the Vector3 that runs from
 * that point to this one.
 */
namespace StlUtilities.Mathematics
{
    /// <summary>
    /// A point in model space.
    /// </summary>
    public class Point3
    {
        public double X;
        public double Y;
        public double Z;

        public Point3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector3 Subtract(Point3 other)
        {
            return new Vector3(X - other.X, Y - other.Y, Z - other.Z);
        }
    }
}
