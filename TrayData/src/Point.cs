/*
 * A 3D point with float coordinates that all start at 0. Support requests list these per item.
 */
namespace TrayData
{
    public class Point
    {
        public Point()
        {
            x = 0.0f;
            y = 0.0f;
            z = 0.0f;
        }

        public float x { get; set; }
        public float y { get; set; }
        public float z { get; set; }

        public override string ToString()
        {
            // Builds the text by joining the coordinates, e.g. x=1, y=2.5, z=0 gives "(1,2.5,0)"
            // under a culture that writes "." as the decimal point.
            return "(" + x.ToString() + "," + y.ToString() + "," + z.ToString() + ")";
        }
    }
}
