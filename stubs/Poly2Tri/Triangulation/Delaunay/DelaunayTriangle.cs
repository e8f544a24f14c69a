// Stand-in for the Poly2Tri triangulation library (not served by a registry): one output triangle.
namespace Poly2Tri.Triangulation.Delaunay
{
    public class DelaunayTriangle
    {
        public readonly PointTriple Points;

        public DelaunayTriangle(TriangulationPoint a, TriangulationPoint b, TriangulationPoint c)
        {
            Points = new PointTriple { Item0 = a, Item1 = b, Item2 = c };
        }
    }

    public struct PointTriple
    {
        public TriangulationPoint Item0;
        public TriangulationPoint Item1;
        public TriangulationPoint Item2;
    }
}
