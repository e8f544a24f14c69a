// Stand-in for the Poly2Tri triangulation library (not served by a registry): the polygon a triangulation works on.
namespace Poly2Tri.Triangulation.Delaunay.Sweep
{
    public class DTSweepContext
    {
        internal Polygon.Polygon Polygon { get; private set; }

        public void PrepareTriangulation(Polygon.Polygon polygon)
        {
            Polygon = polygon;
            polygon.Triangles.Clear();
        }
    }
}
