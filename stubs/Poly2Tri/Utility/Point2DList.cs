// Stand-in for the Poly2Tri triangulation library (not served by a registry): winding of a closed outline.
using System.Collections.Generic;

namespace Poly2Tri.Utility
{
    public static class Point2DList
    {
        public enum WindingOrderType
        {
            Unknown,
            Clockwise,
            CounterClockwise
        }

        /// <summary>
        /// Twice the signed area (shoelace); positive for a counter-clockwise outline.
        /// </summary>
        public static double SignedArea2<T>(IList<T> points) where T : Point2D
        {
            double sum = 0;
            for (int i = 0; i < points.Count; i++)
            {
                var a = points[i];
                var b = points[(i + 1) % points.Count];
                sum += a.X * b.Y - b.X * a.Y;
            }
            return sum;
        }

        public static WindingOrderType WindingOrder<T>(IList<T> points) where T : Point2D
        {
            double area = SignedArea2(points);
            if (area > 0) return WindingOrderType.CounterClockwise;
            if (area < 0) return WindingOrderType.Clockwise;
            return WindingOrderType.Unknown;
        }
    }
}
