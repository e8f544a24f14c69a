/*
 * Treats two slice heights as equal when they differ by less than 0.0001, e.g. 0.254 and 0.25405.
 */
using System;
namespace Telnedex.Utils
{
    public class SliceHeightUtils
    {
        internal const double Tolerance = 0.0001;

        public static bool Equals(float sh1, float sh2)
        {
            return Math.Abs(sh1 - sh2) < Tolerance;
        }

        public static bool Equals(double sh1, double sh2)
        {
            return Math.Abs(sh1 - sh2) < Tolerance;
        }
    }
}
