/*
 * Collects bead moves into per-layer islands and hands finished layers to an Extruder, which
 * builds and saves a solid on Result. Readers feed it in this order. OnToolpath marks whether the
 * following moves belong to a cadBody or tower toolpath. OnNewLayer flushes the previous layer and
 * starts a new one. OnMove adds points to the current layer. Done flushes the final layer, and
 * Result extrudes and saves the file. Layers are kept only when the predicate accepts them, and
 * points only when their mode is in the given set. After the first recorded error, all further
 * input is ignored.
 */
using System;
using System.Collections.Generic;
using Telnedex.Enumerations;
using Telnedex.Model;

namespace Telnedex.Cmb
{
  public class CmbExtruder : ICmbReader<bool>
  {
    bool _done;

    readonly HashSet<CmbBeadMode> _modes;
    readonly Extruder _extruder;
    readonly Func<int, bool> _layerPredicate;
    readonly string _fileName;
    readonly List<Exception> _errors = new List<Exception>();

    int _layer = -1;
    CmbLayerInfo _lastLayerInfo;
    readonly int _lastLayer = -1;
    bool _isCadBodyOrTowerToolpath = false;

    public CmbExtruder( string fileName, CmbBeadMode[] modes, CmbInfo cmbInfo, Func<int, bool> layerPredicate, bool useBaseLayer = true ) 
    { 
      _fileName = fileName;
      _modes = new HashSet<CmbBeadMode>( modes );
      _layerPredicate = layerPredicate;
      _extruder = new Extruder( cmbInfo, useBaseLayer );
      _lastLayer = cmbInfo.numLayers;
      _isCadBodyOrTowerToolpath = true;
    }

    public virtual int LayersCount => _extruder.Count;

    internal CmbLayerInfo LastLayerInfo => _lastLayerInfo;

    bool Use( int layer ) => _layerPredicate != null && _layerPredicate( layer );

    internal virtual bool AddCmbLayer( CmbLayerInfo layerInfo, int layer ) => _extruder.AddLayer( layerInfo, layer );

    bool SaveResults()
    {
      if ( _extruder.Extrude() )
      {
        _extruder.Save( _fileName );
        return true;
      }
      return false;
    }
    public virtual void OnMove( int layer, CmbBeadPoint point )
    {
      // Once any error has been recorded, input is dropped, so Result reports the errors instead
      // of a partial model.
      if ( 0 < _errors.Count )
        return;
      // Layer indices must stay below cmbInfo.numLayers.
      if ( layer >= _lastLayer )
        throw new Exception("too many layers!!!");
      if ( !Use(layer) )
        return;
      if ( !_modes.Contains( point.mode ) || !_isCadBodyOrTowerToolpath)
        return;

      // A move can arrive before any OnNewLayer for an accepted layer. In that case a layer is
      // started on the spot.
      if ( _lastLayerInfo == null )
      {
        _lastLayerInfo = new CmbLayerInfo();
        _layer = layer;
      }

		// A point with zero or negative area starts a new island; a point with positive area
		// extends the current one. For example, the area sequence 0, 2, 2, 0, 3 gives two islands.
		if (point.area <= 0)
			_lastLayerInfo.Push(new CmbIsland(point));
		else
			_lastLayerInfo.Add(point);
		
    }

    public virtual void OnNewLayer( int layer, BoundingBox bbox, float fSliceHeight )
    {
      if ( 0 < _errors.Count )
        return;

      if ( !Use( layer ) )
        return;

      AddLayer();
      _lastLayerInfo = new CmbLayerInfo();
      _layer = layer;
    }

    public virtual void OnToolpath( int tpIndx, short extruderId, short partIndx, float vol, float time, ToolpathPurposeType toolpathPurpose)
    {
        _isCadBodyOrTowerToolpath = toolpathPurpose == ToolpathPurposeType.cadBody || toolpathPurpose == ToolpathPurposeType.tower;
    }

    void AddLayer()
    {
      // A trailing empty island is dropped first. A layer with no islands left is never handed on.
      if ( _lastLayerInfo != null && _lastLayerInfo.CleanupLastIslandIfEmpty() )
        AddCmbLayer( _lastLayerInfo, _layer );
    }

    public virtual void Done()
    {
      AddLayer();
      _lastLayerInfo = null;
      _done = true;
    }

    public void Error( Exception exception )
    {
      _errors.Add( exception );
    }

    public virtual bool Result()
    {
      if ( !_done ) throw new Exception("Reader is still processing");
      if( 0 < _errors.Count ) throw new AggregateException( _errors );
      return SaveResults();
    }
  }
}
