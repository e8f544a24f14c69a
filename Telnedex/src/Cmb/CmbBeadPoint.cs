/*
 * An immutable sample of one bead move: an XY point for Poly2Tri polygon building, plus the
 * height, width, area and bead mode reported with it.
 */
using Poly2Tri.Utility;

namespace Telnedex.Cmb
{
  public struct CmbBeadPoint
  {
    /// <summary>
    /// Absolute tolerance for IsTheSameInXY. Each of X and Y must match to within this value; z,
    /// width, area and mode are not compared.
    /// </summary>
    public const double Epsilon = 0.000010;

    public readonly Poly2Tri.Triangulation.Polygon.PolygonPoint xy;
    public readonly double z;
    public readonly double width;
    public readonly double area;
    public readonly CmbBeadMode mode;

    public bool IsTheSameInXY( CmbBeadPoint other )
    {
      return MathUtil.AreValuesEqual( xy.X, other.xy.X, Epsilon ) &&
             MathUtil.AreValuesEqual( xy.Y, other.xy.Y, Epsilon );
    }

    /// <summary>
    /// Width comes before area here, so callers passing values positionally must keep that order.
    /// </summary>
    public CmbBeadPoint( double x, double y, double z, double width,
                         double area, CmbBeadMode mode )
    {
      this.xy = new Poly2Tri.Triangulation.Polygon.PolygonPoint(x,y);
      this.z = z;
      this.width = width;
      this.area = area;
      this.mode = mode;
    }
  }
}
