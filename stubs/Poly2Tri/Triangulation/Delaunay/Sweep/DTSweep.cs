// Stand-in for the Poly2Tri triangulation library (not served by a registry): triangulates an outline and its
// holes by joining each hole to the outline and clipping ears.
using System;
using System.Collections.Generic;
using System.Linq;
using Poly2Tri.Utility;

namespace Poly2Tri.Triangulation.Delaunay.Sweep
{
    public static class DTSweep
    {
        /// <summary>
        /// Fills the polygon's Triangles; each triangle winds as the outline does. Throws when the
        /// outline can't be triangulated.
        /// </summary>
        public static void Triangulate(DTSweepContext ctx)
        {
            var polygon = ctx.Polygon;
            // Poly2Tri's DTSweep builds a constrained Delaunay triangulation with a sweep line;
            // this stub instead bridges each hole into the outline and clips ears, so its
            // triangles need not meet the Delaunay condition and their shapes can differ from the
            // library's for the same polygon.
            var outline = Oriented(polygon.Points, true);
            foreach (var hole in polygon.Holes.Select(h => Oriented(h.Points, false)).OrderByDescending(h => h.Max(p => p.X)))
                outline = Join(outline, hole);

            bool clockwise = polygon.WindingOrder == Point2DList.WindingOrderType.Clockwise;
            foreach (var t in ClipEars(outline))
                polygon.Triangles.Add(clockwise ? new DelaunayTriangle(t[0], t[2], t[1]) : new DelaunayTriangle(t[0], t[1], t[2]));
        }

        static List<TriangulationPoint> Oriented(IList<TriangulationPoint> points, bool counterClockwise)
        {
            var list = points.ToList();
            if ((Point2DList.SignedArea2(list) > 0) != counterClockwise)
                list.Reverse();
            return list;
        }

        static double Cross(Point2D a, Point2D b, Point2D c)
        {
            return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
        }

        static bool Same(Point2D a, Point2D b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        static bool InTriangle(Point2D p, Point2D a, Point2D b, Point2D c)
        {
            return Cross(a, b, p) >= 0 && Cross(b, c, p) >= 0 && Cross(c, a, p) >= 0;
        }

        /// <summary>
        /// Cuts the outline open to the hole along a bridge from the hole's rightmost point to a
        /// visible outline point, so the two become one outline.
        /// </summary>
        static List<TriangulationPoint> Join(List<TriangulationPoint> outline, List<TriangulationPoint> hole)
        {
            int m = 0;
            for (int i = 1; i < hole.Count; i++)
                if (hole[i].X > hole[m].X) m = i;
            var mp = hole[m];

            int edge = -1;
            double nearestX = double.MaxValue;
            for (int i = 0; i < outline.Count; i++)
            {
                var a = outline[i];
                var b = outline[(i + 1) % outline.Count];
                if ((a.Y > mp.Y) == (b.Y > mp.Y) || a.Y == b.Y)
                    continue;
                double x = a.X + (mp.Y - a.Y) * (b.X - a.X) / (b.Y - a.Y);
                if (x >= mp.X && x < nearestX)
                {
                    nearestX = x;
                    edge = i;
                }
            }
            if (edge < 0)
                throw new InvalidOperationException("Hole lies outside its outline");

            int p = outline[edge].X > outline[(edge + 1) % outline.Count].X ? edge : (edge + 1) % outline.Count;
            var hit = new Point2D(nearestX, mp.Y);
            var pp = outline[p];
            double bestAngle = double.MaxValue;
            for (int i = 0; i < outline.Count; i++)
            {
                var r = outline[i];
                var prev = outline[(i + outline.Count - 1) % outline.Count];
                var next = outline[(i + 1) % outline.Count];
                if (i == p || Cross(prev, r, next) > 0 || r.X < mp.X)
                    continue;
                bool inside = Cross(mp, hit, pp) > 0 ? InTriangle(r, mp, hit, pp) : InTriangle(r, mp, pp, hit);
                if (!inside)
                    continue;
                double angle = Math.Abs(Math.Atan2(r.Y - mp.Y, r.X - mp.X));
                if (angle < bestAngle)
                {
                    bestAngle = angle;
                    p = i;
                }
            }

            var joined = new List<TriangulationPoint>(outline.Count + hole.Count + 2);
            joined.AddRange(outline.Take(p + 1));
            for (int i = 0; i <= hole.Count; i++)
                joined.Add(hole[(m + i) % hole.Count]);
            joined.Add(outline[p]);
            joined.AddRange(outline.Skip(p + 1));
            return joined;
        }

        static List<TriangulationPoint[]> ClipEars(List<TriangulationPoint> points)
        {
            var ring = new List<TriangulationPoint>(points);
            var triangles = new List<TriangulationPoint[]>();
            int i = 0, misses = 0;
            while (ring.Count > 3)
            {
                if (misses > ring.Count)
                {
                    // No ear left: drop a point that makes no turn, or give up.
                    int flat = Enumerable.Range(0, ring.Count).Where(k =>
                        Math.Abs(Cross(ring[(k + ring.Count - 1) % ring.Count], ring[k], ring[(k + 1) % ring.Count])) < 1e-12)
                        .DefaultIfEmpty(-1).First();
                    if (flat < 0)
                        throw new InvalidOperationException("Outline can't be triangulated");
                    ring.RemoveAt(flat);
                    misses = 0;
                    continue;
                }

                i %= ring.Count;
                var a = ring[(i + ring.Count - 1) % ring.Count];
                var b = ring[i];
                var c = ring[(i + 1) % ring.Count];
                if (IsEar(ring, a, b, c))
                {
                    triangles.Add(new[] { a, b, c });
                    ring.RemoveAt(i);
                    misses = 0;
                }
                else
                {
                    i++;
                    misses++;
                }
            }
            if (Cross(ring[0], ring[1], ring[2]) > 0)
                triangles.Add(ring.ToArray());
            return triangles;
        }

        static bool IsEar(List<TriangulationPoint> ring, Point2D a, Point2D b, Point2D c)
        {
            if (Cross(a, b, c) <= 0)
                return false;
            foreach (var p in ring)
            {
                if (Same(p, a) || Same(p, b) || Same(p, c))
                    continue;
                if (InTriangle(p, a, b, c))
                    return false;
            }
            return true;
        }
    }
}
