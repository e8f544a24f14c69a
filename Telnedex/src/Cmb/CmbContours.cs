/*
 * Holds per-contour point arrays and works out, once in the constructor, the XY footprint of all
 * contours in absolute coordinates. Contour points are taken as offsets from the bounding box
 * minimum.
 */
using System;
using Telnedex.Model;

namespace Telnedex.Cmb
{
  public class CmbContours
  {
    readonly int[] _contourCounts;
    readonly float[][,] _contourPts;
    readonly double[,] _footprintBbox=null;

    public CmbContours( int numContour, int[] contourCounts, float[][,] contourPts, BoundingBox boundingBox)
    {
      _contourCounts = contourCounts;
      _contourPts = contourPts;

      _footprintBbox = CalculateFootprintBbox( numContour, contourCounts, contourPts, boundingBox );
    }

    public int[] ContourCounts => _contourCounts;

    public float[][,] ContourPts => _contourPts;

    public double[,] FootprintBbox => _footprintBbox;

    static double [,] CalculateFootprintBbox( int numContour, int[] contourCounts, float[][,] contourPts, BoundingBox boundingBox )
    {
      // Row 0 is the minimum corner and row 1 is the maximum corner; column 2 (z) is always left
      // at 0.
      double[,] minMax = new double[2,3];
      double xMin=double.MaxValue, xMax=double.MinValue, yMin=double.MaxValue, yMax=double.MinValue;

      // Only the first numContour arrays and the first contourCounts[i] rows of each are read,
      // with column 0 as x and column 1 as y. For example, with boundingBox.min.x = 10 and contour
      // x values from 1 to 4, the footprint x runs from 11 to 14. With no points, the extremes
      // keep their MaxValue and MinValue seeds.
      for ( int iContour = 0; iContour<numContour; iContour++ )
      {
        for ( int index=0; index<contourCounts[iContour]; index++ )
        {
          xMin = Math.Min( xMin, contourPts[iContour][index,0] );
          xMax = Math.Max( xMax, contourPts[iContour][index,0] );
          yMin = Math.Min( yMin, contourPts[iContour][index,1] );
          yMax = Math.Max( yMax, contourPts[iContour][index,1] );
        }
      }

      // Compute Min
      minMax[0,0] = boundingBox.min.x + xMin;
      minMax[0,1] = boundingBox.min.y + yMin;
      minMax[0,2] = 0;

      // Compute Max
      minMax[1,0] = boundingBox.min.x + xMax;
      minMax[1,1] = boundingBox.min.y + yMax;
      minMax[1,2] = 0;
      return minMax;
    }
  }
}
