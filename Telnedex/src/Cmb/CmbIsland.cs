using System;
using System.Collections.Generic;
using System.Linq;
using Poly2Tri.Triangulation.Polygon;
using Poly2Tri.Utility;

namespace Telnedex.Cmb
{
    /// <summary>
    /// One contour traced from bead points. The start point counts toward the area but is not
    /// stored in the point list.
    /// </summary>
    public class CmbIsland
    {
        public const double MaxDistanceTolerance = 0.01;

        private readonly CmbBeadPoint _start;
        private double _area;
        private CmbBeadPoint? _last;
        private readonly List<CmbBeadPoint> _points = new List<CmbBeadPoint>();

        public CmbIsland(CmbBeadPoint start)
        {
            _start = start;
            _area += start.area;
        }

        public void AddPoint(CmbBeadPoint point)
        {
            _last = point;
            _area += point.area;
            _points.Add(point);
        }

        public bool IsEmpty()
        {
            // A contour needs at least three points after the start and a positive summed bead
            // area.
            return _points.Count <= 2 || _area <= 0 || !_last.HasValue;
        }

        internal T[] ToPoints<T>(Func<CmbBeadPoint, T> convert)
        {
            return _points.Select(pt => convert(pt)).ToArray();
        }

        public bool Close()
        {
            if (IsEmpty())
                //this is not a valid contour anyway
                throw new Exception("Empty island can not be closed!");

            // Closure compares XY only; Z and the other bead fields are ignored.
            if (_last.Value.IsTheSameInXY(_start))
                return true; //perfectly closed

            //as an output of Gcx can contain multipolygons and may contain self-intersections we should ignore and close them
            int minIndex = -1;
            double minDistance = 0;
            // A gap under MaxDistanceTolerance with no crossing is closed by appending the start
            // point.
            if (!SelfIntersections(out minIndex, out minDistance) //no self-intersections were found and this is acceptable
                && (_start.xy - _last.Value.xy).Magnitude() < MaxDistanceTolerance)
            {
                //close segment and return
                AddPoint(_start);
                return true;
            }
            else if (minIndex > 0 //this is not a beginning of the segment and this is already handled
                && minDistance <= MaxDistanceTolerance)
            {
                //shrink to the closest point of self-intersection
                _points.RemoveRange(0, minIndex);
                return true;
            }

            //there is a problem with island somewhere, it will be treated as not valid contour
            return false;
        }

        /// <summary>
        /// Tests the closing segment, from the last point to the start, against every stored
        /// segment except the last. Among the endpoints of the crossed segments, it records the
        /// index of the one nearest the last point.
        /// </summary>
        private bool SelfIntersections(out int minIndex, out double minDistance)
        {
            int prevIndex;
            var lastPoint = _last.Value.xy;
            var startPoint = _start.xy;
            var count = _points.Count;
            minDistance = double.MaxValue;
            minIndex = -1; //no intersections where found
            bool found = false;
            for (int i = 1; i < count - 1; ++i)
            {
                prevIndex = i - 1;
                var prevPoint = _points[prevIndex].xy;
                var point = _points[i].xy;
                Point2D intersection = new Point2D();
                // The tolerance 1e-05 is applied to the intersection test itself; it is separate
                // from MaxDistanceTolerance.
                if (Poly2Tri.Triangulation.Util.TriangulationUtil.LinesIntersect2D(startPoint, lastPoint, prevPoint, point, false, true, true, ref intersection, 1e-05))
                {
                    found = true;
                    MinDistance(ref minIndex, ref minDistance, lastPoint, prevPoint, prevIndex);
                    MinDistance(ref minIndex, ref minDistance, lastPoint, point, i);
                }
            }

            return found;
        }

        private static void MinDistance(ref int minIndex, ref double minDistance, PolygonPoint start, PolygonPoint cmbBeadPoint, int segmentStart)
        {
            var distance = (start - cmbBeadPoint).Magnitude();
            if (distance < minDistance)
            {
                minDistance = distance;
                minIndex = segmentStart;
            }
        }
    }
}
