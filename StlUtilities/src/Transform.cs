using System.Linq;
using StlUtilities.Mathematics;

namespace StlUtilities
{
    /// <summary>
    /// A 4×4 affine matrix applied to column vectors: p' = M·p. Flat arrays hold the 16 elements
    /// row by row, so the translation is in elements 3, 7 and 11, as in a jagged matrix m[row][3].
    /// </summary>
    public class Transform
    {
        readonly double[] _m;

        public Transform(double[] elements)
        {
            _m = elements.ToArray();
        }

        public Transform(float[] elements)
            : this(elements.Select(e => (double)e).ToArray())
        {
        }

        public Transform(float[][] matrix)
            : this(matrix.SelectMany(row => row).ToArray())
        {
        }

        public Point3 Apply(Point3 p)
        {
            return new Point3(
                _m[0] * p.X + _m[1] * p.Y + _m[2] * p.Z + _m[3],
                _m[4] * p.X + _m[5] * p.Y + _m[6] * p.Z + _m[7],
                _m[8] * p.X + _m[9] * p.Y + _m[10] * p.Z + _m[11]);
        }
    }
}
