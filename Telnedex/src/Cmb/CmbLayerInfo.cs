/*
 * Groups a layer's bead points into islands (closed outlines) and triangulates them with Poly2Tri.
 * Triangulate closes every island first. It then tries a nesting-aware pass, where each polygon's
 * enclosing polygons are found, outermost polygons take their directly contained polygons as
 * holes, and nested levels are processed round by round. If that pass fails, it falls back to
 * triangulating each island on its own without holes. The results are exposed through
 * BorderPolygons and HolePolygons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Poly2Tri.Triangulation.Polygon;
using Poly2Tri.Utility;
using Telnedex.geometry;

namespace Telnedex.Cmb
{
  public class CmbLayerInfo
  {
    readonly Stack<CmbIsland> _islands = new Stack<CmbIsland>();
    readonly List<Poly2Tri.Triangulation.Polygon.Polygon> _borderPolygons = new List<Poly2Tri.Triangulation.Polygon.Polygon>();
    readonly List<Poly2Tri.Triangulation.Polygon.Polygon> _holePolygons = new List<Poly2Tri.Triangulation.Polygon.Polygon>();

    /// <summary>
    /// Only the top island is checked, so one call removes at most one empty island. The return
    /// value tells whether any island remains.
    /// </summary>
    internal bool CleanupLastIslandIfEmpty()
    {
        if(_islands.Count>0 && _islands.Peek().IsEmpty())
        {
            _islands.Pop();
            }
      return _islands.Count>0;
    }

    /// <summary>
    /// Drops the current island if it received no points, so that consecutive island starts do not
    /// leave empty outlines.
    /// </summary>
    public void Push( CmbIsland item )
    {
      CleanupLastIslandIfEmpty();
      _islands.Push( item );
    }

    public void Add( CmbBeadPoint point )
    {
      if ( _islands.Count == 0 )
      {
        _islands.Push( new CmbIsland( point ) );
        return;
      }
      _islands.Peek().AddPoint( point );     
    }

    /// <summary>
    /// All stops at the first island whose Close returns false, and later islands are not closed.
    /// </summary>
    bool CloseIslands() => _islands.All(d => d.Close());

    public List<Poly2Tri.Triangulation.Polygon.Polygon> BorderPolygons => _borderPolygons;

    public List<Poly2Tri.Triangulation.Polygon.Polygon> HolePolygons => _holePolygons;

    bool ConvertIslandsToPolygons( List<Poly2Tri.Triangulation.Polygon.Polygon> polygons )
    {
      foreach ( var island in _islands )
      {
        var pp = island.ToPoints( pt => pt.xy );
        // A single island with fewer than three points fails the whole conversion. The list is
        // emptied so that no partial set is used.
        if ( pp == null || pp.Length < 3)
        {
          polygons.Clear();
          return false;
        }

        var poly = new Poly2Tri.Triangulation.Polygon.Polygon( pp );
        polygons.Add( poly );
      }

      return 0 < polygons.Count;
    }

    public bool Triangulate()
	    {
      if ( !CloseIslands() ) return false;

	    // The hole-aware pass is tried first; per-island triangulation is only the fallback when
	    // it fails.
	    var status = TriangulateWithHoles();
		  if ( !status ) 
		    status = TriangulateSimple();

	    return status;
	    }

    public bool TriangulateSimple()
    {
      bool retStatus = true;
      _borderPolygons.Clear();
      _holePolygons.Clear();

      foreach ( var island in _islands )
      {
        var poly = Delaunay.Triangulate( island.ToPoints( pt => pt.xy ) );
        if ( poly == null )
        {
          retStatus = false;
          break;
        }
        _borderPolygons.Add( poly );
      }
     
      return retStatus;
    }
    
    public bool TriangulateWithHoles()
    {
      _borderPolygons.Clear();
      _holePolygons.Clear();

      var polygons = new List<Poly2Tri.Triangulation.Polygon.Polygon>();
      bool status = ConvertIslandsToPolygons( polygons );

      // Keyed by polygon hash code, each entry holds the codes of all other polygons that contain
      // every point of that polygon. For example, with square A containing ring B containing
      // island C, the map is A:{}, B:{A}, C:{A,B}. Round one makes A a border with B as its hole
      // and removes both, which leaves C:{}. Round two makes C a border.
      var holeToBorderMap = new Dictionary<int,SortedSet<int>>();
      if ( status ) CreateHoleToBorderMap( polygons, holeToBorderMap );
      while( status && 0 < holeToBorderMap.Count )
      {
        status = ProcessOutermostPolygonIslands( holeToBorderMap, polygons );
      }

      // This succeeds only if every polygon ended up as exactly one border or hole. In the example
      // above, 2 borders plus 1 hole equals 3 polygons.
      status = status && 0 < _borderPolygons.Count && 
               _borderPolygons.Count + _holePolygons.Count == polygons.Count;

      return status;
    }

    private bool ProcessOutermostPolygonIslands( 
                              Dictionary<int,SortedSet<int>> holeToBorderMap, 
                              List<Poly2Tri.Triangulation.Polygon.Polygon> polygons )
    {
      bool status = true;
      var polygonsToRemove = new SortedSet<int>();
      
      foreach ( var border in holeToBorderMap )
      {
        int borderCode = border.Key;

        // An empty enclosing set means nothing left in the map surrounds this polygon, so it is
        // treated as a border.
        if ( border.Value.Count == 0 )
        {
          // get 'outermost' polygon
          Poly2Tri.Triangulation.Polygon.Polygon outerPolygon =
                                polygons.Find( poly => borderCode == poly.GetHashCode() );

          polygonsToRemove.Add( borderCode );
          foreach( int holeCode in holeToBorderMap.Keys )
          {
            // A hole must be enclosed by this border alone. Polygons that are also inside another
            // remaining polygon wait for a later round.
            if ( holeCode != borderCode && 
                 1 == holeToBorderMap[holeCode].Count &&
                 borderCode == holeToBorderMap[holeCode].First() )
            {
              Poly2Tri.Triangulation.Polygon.Polygon holePoly =
                                    polygons.Find( poly => holeCode == poly.GetHashCode() );
              outerPolygon.AddHole( holePoly );
              _holePolygons.Add( holePoly );
              polygonsToRemove.Add( holeCode );
            }
          }                        

          outerPolygon = Delaunay.Triangulate( outerPolygon );
          if ( outerPolygon == null )
          {
            status = false;
            break;
          }
          _borderPolygons.Add( outerPolygon );
        }
      }

      // A round that processes nothing would loop forever in TriangulateWithHoles, so it is
      // treated as a failure.
      status = status && 0 < polygonsToRemove.Count;

      if ( status ) RemoveElementsFromHoleToBorderMap( polygonsToRemove, holeToBorderMap );

      return status;
    }

    void RemoveElementsFromHoleToBorderMap( SortedSet<int> polygonsToRemove, 
                                            Dictionary<int,SortedSet<int>> holeToBorderMap )
    {
      foreach( int code in polygonsToRemove )
        holeToBorderMap.Remove( code );

      // This iterates over a copy, so writing back through the indexer does not disturb the
      // enumeration.
      foreach( var kpv in new Dictionary<int,SortedSet<int>>( holeToBorderMap ) )
      {
        SortedSet<int> map = kpv.Value;
        map.RemoveWhere( code => polygonsToRemove.Contains( code ) );

        holeToBorderMap[kpv.Key] = map;
      }
    }

    void CreateHoleToBorderMap( List<Poly2Tri.Triangulation.Polygon.Polygon> polygons, 
                                Dictionary<int,SortedSet<int>> holeToBorderMap )
    {
      holeToBorderMap.Clear();

      foreach ( var border in polygons )
      {
        int borderCode = border.GetHashCode();

        holeToBorderMap[borderCode] = new SortedSet<int>();
        foreach ( var polygon2 in polygons )
        {
          // Containment is tested by checking that every point of border lies inside polygon2. The
          // entry therefore lists the polygons that enclose border, despite the variable names.
          if ( border.GetHashCode() != polygon2.GetHashCode() && 
               border.Points.All( pt => polygon2.IsPointInside( pt) ) )
          {
            int polygon2Code = polygon2.GetHashCode();
            holeToBorderMap[borderCode].Add( polygon2Code );
          }
        }
      }
    }

    public CmbBeadPoint[] getPoints()
    {
      var ret = new List<CmbBeadPoint>();
      // Stack enumeration yields islands from the most recently started one back to the first.
      // ToPoints is used only for its callback, which collects each point.
      foreach ( var island in _islands )
      {
        if(!island.IsEmpty())
        island.ToPoints( pt => { ret.Add( pt ); return pt; } );
      }
      return ret.ToArray();
    }
  }
}
