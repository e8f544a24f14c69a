// Stand-in for the Poly2Tri triangulation library (not served by a registry): a vertex of a polygon outline.
using Poly2Tri.Triangulation.Delaunay;
namespace Poly2Tri.Triangulation.Polygon
{
    public class PolygonPoint : TriangulationPoint
    {
        public PolygonPoint(double x, double y)
            : base(x, y)
        {
        }
    }
}
