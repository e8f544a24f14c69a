/*
 * Turns one layer's triangulated polygons into STL triangles for a prism between the layer
 * altitude and an upper height, both shifted down by a bottom offset and clamped at zero. Extrude
 * adds the top and bottom caps from each border polygon's Delaunay triangles. It then adds side
 * walls along every border and hole outline, with the hole walls facing the opposite way. Winding
 * is chosen per polygon so that the normals point outward.
 */
using System;
using System.Collections.Generic;
using Poly2Tri.Triangulation.Delaunay;
using Poly2Tri.Triangulation.Polygon;
using StlUtilities;
using StlUtilities.Mathematics;
using Poly2Tri.Utility;

namespace Telnedex.Cmb
{ 
  class CmbLayerRepresentation
  {
    private readonly int _level;
    private readonly double _zAltitude;

    readonly List<Poly2Tri.Triangulation.Polygon.Polygon> _borderPolygons = new List<Poly2Tri.Triangulation.Polygon.Polygon>();
    readonly List<Poly2Tri.Triangulation.Polygon.Polygon> _holePolygons = new List<Poly2Tri.Triangulation.Polygon.Polygon>();

    public CmbLayerRepresentation( List<Poly2Tri.Triangulation.Polygon.Polygon> borderPolygons, List<Poly2Tri.Triangulation.Polygon.Polygon> holePolygons, int level, double z )
  {
      this._borderPolygons = borderPolygons;
      this._holePolygons = holePolygons;
      _level = level;
      _zAltitude = z;
  }

    public CmbLayerRepresentation( List<Poly2Tri.Triangulation.Polygon.Polygon> borderPolygons, int level, double z )
  {
      // This overload leaves _holePolygons as its empty initial list, so only border walls are
      // built.
      this._borderPolygons = borderPolygons;
      _level = level;
      _zAltitude = z;
  }

    public int Level => _level;

    public double ZAltitude => _zAltitude;

    public List<Poly2Tri.Triangulation.Polygon.Polygon> Polygons => _borderPolygons;

	  public bool IsValid(double zMax, double bottom)
	  {
	    // This uses the same clamped range as Extrude. For example, with ZAltitude 1.2, bottom 0.2
	    // and zMax 1.5, the range is 1.0 to 1.3 and the layer is valid. A zMax at or below the
	    // altitude gives a height of zero or less, and the layer is invalid.
	    var zMin = Math.Max( ZAltitude - bottom, 0 );
			zMax = Math.Max( zMax - bottom, 0 );

		  return zMax > zMin;
	  }
    public void Extrude( List<StlTriangle> triangles, double zMax, double bottom )
    {
      var zMin = Math.Max( ZAltitude - bottom, 0 );
      zMax = Math.Max( zMax - bottom, 0 );

      // Caps come only from border polygons, whose Delaunay triangles already exclude any holes
      // added to them.
      _borderPolygons.ForEach( polygon =>
      {
        CreateUpperAndLowerLayer( polygon, triangles, zMin, zMax );
      } );

      _borderPolygons.ForEach( polygon =>
      {
        Extrude( polygon, triangles, zMin, zMax, false );
      } );
      _holePolygons.ForEach( polygon =>
      {
        Extrude( polygon, triangles, zMin, zMax, true );
      } );
    }

    private void AddTriangle( Poly2Tri.Triangulation.Polygon.Polygon poly, List<StlTriangle> triangles, 
                              Point3 pt0, Point3 pt1, Point3 pt2, bool reverseNormal )
    {
      StlTriangle triangle = null;
      // The vertex order is kept when the polygon is counter-clockwise and no reversal is asked
      // for, or clockwise with reversal; otherwise it is swapped. This keeps the computed normal
      // consistent for both outline directions.
      if ( ( poly.WindingOrder == Point2DList.WindingOrderType.CounterClockwise ) != reverseNormal )
        triangle = StlTriangle.Create( pt0, pt1, pt2, null );
      else
        triangle = StlTriangle.Create( pt0, pt2, pt1, null );
      triangle.ComputeNormal();
      triangles.Add( triangle );
    }

    private void CreateUpperAndLowerLayer( Poly2Tri.Triangulation.Polygon.Polygon poly, 
                                List<StlTriangle> triangles, double zMin, double zMax )
    {
      foreach ( DelaunayTriangle triangle in poly.Triangles )
      {
        var v = triangle.Points;
        TriangulationPoint pt0 = v.Item0, pt1 = v.Item1, pt2 = v.Item2;

        // The bottom cap uses order 0, 2, 1 and the top uses 0, 1, 2, so the two caps face
        // opposite ways.
        AddTriangle( poly, triangles, 
        new Point3( pt0.X, pt0.Y, zMin ), new Point3( pt2.X, pt2.Y, zMin ), new Point3( pt1.X, pt1.Y, zMin ), false );
        AddTriangle( poly, triangles, 
        new Point3( pt0.X, pt0.Y, zMax ), new Point3( pt1.X, pt1.Y, zMax ), new Point3( pt2.X, pt2.Y, zMax ), false );
      }
    }

    private void Extrude( Poly2Tri.Triangulation.Polygon.Polygon poly, List<StlTriangle> triangles, 
                            double zMin, double zMax, bool reverseNormals )
    {
      var pts = poly.Points;
      int count = pts.Count;

      for ( int i = 0; i < count; i++ )
      {
        // The modulo wraps the last point back to the first, so the outline is treated as closed.
        int j = ( i +1 ) % count;
        var pt0 = pts[i];
        var pt1 = pts[j];

        // These two triangles split the wall quad between consecutive points i and j into a
        // lower-left half and an upper-right half.
        AddTriangle( poly, triangles, 
         new Point3( pt0.X, pt0.Y, zMin ), new Point3( pt1.X, pt1.Y, zMax ), new Point3( pt0.X, pt0.Y, zMax ), reverseNormals );
        AddTriangle( poly, triangles, 
         new Point3( pt0.X, pt0.Y, zMin ), new Point3( pt1.X, pt1.Y, zMin ), new Point3( pt1.X, pt1.Y, zMax ), reverseNormals );
      }
		}
  }
}
