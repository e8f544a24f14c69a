/*
 * Mutable pair of doubles, which Operations uses for the XY corners of a bounding box.
 */
namespace StlUtilities.Mathematics
{
    public class Vector2
    {
        public double X;
        public double Y;

        public Vector2(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
