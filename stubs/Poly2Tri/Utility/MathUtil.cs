// Stand-in for the Poly2Tri triangulation library (not served by a registry): numeric helpers.
using System;

namespace Poly2Tri.Utility
{
    public static class MathUtil
    {
        public static bool AreValuesEqual(double a, double b, double epsilon)
        {
            return Math.Abs(a - b) <= epsilon;
        }
    }
}
