/*
 * Runs a Poly2Tri Delaunay sweep on a polygon and returns that same polygon object. It returns
 * null when the input has fewer than three points or the sweep throws any exception.
 */
using NLog;
using Poly2Tri;
using Poly2Tri.Triangulation.Polygon;
using Poly2Tri.Triangulation.Delaunay.Sweep;

namespace Telnedex.geometry
{
    public class Delaunay
    {
        public static Polygon Triangulate(PolygonPoint[] contour)
        {
            if (contour == null || contour.Length < 3)
                return null;
            Polygon poly = new Polygon(contour);

            return Triangulate(poly);
        }

        /// <summary>
        /// The sweep works on a context prepared from this polygon.
        /// </summary>
        public static Polygon Triangulate(Polygon poly)
        {
            var ctx = new DTSweepContext();

            ctx.PrepareTriangulation(poly);

            try
            {
                DTSweep.Triangulate(ctx);
            }
            catch
            {
                return null;
            }
            return poly;
        }
    }
}
