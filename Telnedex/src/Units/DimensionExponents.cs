/*
 * Consecutive values 0 to 8, one per unit symbol from m to sr.
 */
namespace Telnedex.Units
{
    public enum DimensionExponents
    {
        m = 0,
        s = 1,
        kg = 2,
        A = 3,
        K = 4,
        cd = 5,
        mol = 6,
        rad = 7,
        sr = 8
    } /* DimensionExponents */

} /* namespace Telnedex.Units */
