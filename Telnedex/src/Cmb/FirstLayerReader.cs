/*
 * Inspects only layer 0 to learn whether it holds model material, supports or both. Bead modes
 * from moves and purposes from toolpaths are both used as evidence. The layer index comes from
 * OnNewLayer, so toolpaths reported before the first new layer are ignored.
 */
using System;
using Telnedex.Enumerations;
using Telnedex.Model;

namespace Telnedex.Cmb
{
  public class FirstLayerReader: ICmbReader<bool>
  {
    bool _hasSupports = false;
    bool _hasMaterial = false;
    int _layer = -1;

    public void OnMove( int layer, CmbBeadPoint point )
    {
      if(0 == layer)
      {
        // Material means a mode from beadInterior up to, but not including, beadPart_FIRST.
        // Support means a mode from beadCustomSupport up to, but not including, bm_FIRST. Modes
        // outside both ranges are ignored.
        if( CmbBeadMode.beadInterior <= point.mode &&
            CmbBeadMode.beadPart_FIRST > point.mode )
          _hasMaterial = true;
        else if( CmbBeadMode.beadCustomSupport <= point.mode &&
                 CmbBeadMode.bm_FIRST > point.mode )
          _hasSupports = true;
      }
    }

    public void OnNewLayer( int layer, BoundingBox bbox, float fSliceHeight )
    {
      _layer = layer;
    }

    public void OnToolpath( int tpIndx, short extruderId, short partIndx, 
            float vol, float time, ToolpathPurposeType toolpathPurpose)
    {
      // A disposableSupport toolpath counts as support, and a cadBody or tower toolpath counts as
      // material.
      if(0 == _layer)
      {
        if( toolpathPurpose == ToolpathPurposeType.disposableSupport )
          _hasSupports = true;
        else if( toolpathPurpose == ToolpathPurposeType.cadBody ||
                 toolpathPurpose == ToolpathPurposeType.tower )
          _hasMaterial = true;
      }
    }

    public void Done() {}

    public void Error( Exception exception ) {}

    public FirstLayer? FirstLayer()
    {
      if(_hasMaterial && _hasSupports)
        return Cmb.FirstLayer.both;
      else if(_hasMaterial)
        return Cmb.FirstLayer.model;
      if(_hasSupports)
        return Cmb.FirstLayer.support;

      return null;
    }

    public bool Result()
    {      
      // This is true when layer 0 showed material, support or both.
      return FirstLayer().HasValue;
    }
  }
}
