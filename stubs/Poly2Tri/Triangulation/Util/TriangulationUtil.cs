// Stand-in for the Poly2Tri triangulation library (not served by a registry): segment intersection.
using System;
using Poly2Tri.Utility;

namespace Poly2Tri.Triangulation.Util
{
    public static class TriangulationUtil
    {
        /// <summary>
        /// Intersects a0-a1 with b0-b1. With extendFirst the first is an infinite line, else a
        /// segment; the second is always a segment. endPointsTouch counts a crossing at an end
        /// point (within epsilon) as one; collinearOverlap counts overlapping collinear pieces.
        /// </summary>
        public static bool LinesIntersect2D(Point2D a0, Point2D a1, Point2D b0, Point2D b1,
            bool extendFirst, bool endPointsTouch, bool collinearOverlap, ref Point2D intersection, double epsilon)
        {
            double rx = a1.X - a0.X, ry = a1.Y - a0.Y;
            double sx = b1.X - b0.X, sy = b1.Y - b0.Y;
            double qx = b0.X - a0.X, qy = b0.Y - a0.Y;
            double denom = rx * sy - ry * sx;

            if (Math.Abs(denom) < epsilon)
            {
                if (!collinearOverlap || Math.Abs(qx * ry - qy * rx) >= epsilon)
                    return false;
                double rr = rx * rx + ry * ry;
                if (rr < epsilon)
                    return false;
                double t0 = (qx * rx + qy * ry) / rr;
                double t1 = t0 + (sx * rx + sy * ry) / rr;
                if (!extendFirst && (Math.Max(t0, t1) < 0 || Math.Min(t0, t1) > 1))
                    return false;
                double t = Math.Max(0, Math.Min(t0, t1));
                intersection = new Point2D(a0.X + t * rx, a0.Y + t * ry);
                return true;
            }

            double ta = (qx * sy - qy * sx) / denom;
            double tb = (qx * ry - qy * rx) / denom;
            double lo = endPointsTouch ? -epsilon : epsilon;
            double hi = endPointsTouch ? 1 + epsilon : 1 - epsilon;
            if (tb < lo || tb > hi || (!extendFirst && (ta < lo || ta > hi)))
                return false;

            intersection = new Point2D(a0.X + ta * rx, a0.Y + ta * ry);
            return true;
        }
    }
}
