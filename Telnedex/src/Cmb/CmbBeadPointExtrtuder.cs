/*
 * Reuses the CmbExtruder filtering to capture the beads of exactly one layer instead of building a
 * solid: no file name, no base layer, a predicate that accepts only layerToProcess, and an
 * override that keeps the flushed layer rather than passing it to the extruder.
 */
using Telnedex.Model;

namespace Telnedex.Cmb
{
  public class CmbBeadPointExtrtuder : CmbExtruder
  {
    public CmbBeadPointExtrtuder(CmbBeadMode [] modes, CmbInfo cmbInfo, int layerToProcess ) 
          :base(null, modes, cmbInfo, layer => layerToProcess==layer, false )
    {
    }
    int _lastLayer = 0;
    public int LastLayerRead => _lastLayer;

    CmbLayerInfo _lastbLayerInfo;

    /// <summary>
    /// Only valid once a layer has been kept by AddCmbLayer, which happens when the base class
    /// flushes a layer on OnNewLayer or Done.
    /// </summary>
    public CmbBeadPoint[] getFinalLayerBeads() => _lastbLayerInfo.getPoints();

    internal override bool AddCmbLayer( CmbLayerInfo layerInfo, int layer )
    {
      _lastLayer = layer;
      _lastbLayerInfo = layerInfo;
      return true;
    }

    public override void Done()
    {
      base.Done();
    }

    public override bool Result()
    {
      // Always true, so the base Result, which checks errors and saves a file, is never reached.
      return true;
    }
  }
}
