// Stand-in for the Poly2Tri triangulation library (not served by a registry): an outline with holes and its triangles.
using System.Collections.Generic;
using System.Linq;
using Poly2Tri.Triangulation.Delaunay;
using Poly2Tri.Utility;

namespace Poly2Tri.Triangulation.Polygon
{
    public class Polygon
    {
        readonly List<TriangulationPoint> _points;
        readonly List<Polygon> _holes = new List<Polygon>();
        readonly List<DelaunayTriangle> _triangles = new List<DelaunayTriangle>();

        public Polygon(IEnumerable<PolygonPoint> points)
        {
            _points = points.Cast<TriangulationPoint>().ToList();
        }

        public IList<TriangulationPoint> Points => _points;

        public IList<Polygon> Holes => _holes;

        public IList<DelaunayTriangle> Triangles => _triangles;

        public Point2DList.WindingOrderType WindingOrder => Point2DList.WindingOrder(_points);

        public void AddHole(Polygon hole)
        {
            _holes.Add(hole);
        }

        /// <summary>
        /// Even-odd test against the outline alone; holes are not consulted.
        /// </summary>
        public bool IsPointInside(Point2D p)
        {
            bool inside = false;
            for (int i = 0, j = _points.Count - 1; i < _points.Count; j = i++)
            {
                var a = _points[i];
                var b = _points[j];
                if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X)
                    inside = !inside;
            }
            return inside;
        }
    }
}
