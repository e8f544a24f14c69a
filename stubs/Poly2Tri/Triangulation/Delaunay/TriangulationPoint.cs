// Stand-in for the Poly2Tri triangulation library (not served by a registry): a vertex of a triangulation.
using Poly2Tri.Utility;

namespace Poly2Tri.Triangulation.Delaunay
{
    public class TriangulationPoint : Point2D
    {
        public TriangulationPoint(double x, double y)
            : base(x, y)
        {
        }
    }
}
