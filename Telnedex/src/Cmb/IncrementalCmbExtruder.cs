/*
 * Builds a sampled extrusion of a CMB file. Only every layerIncrement-th layer, excluding layer 0,
 * is kept. The step is chosen so that at most about MaxExtrudeLayers layers are used. The target
 * STL is deleted up front, and the bead modes accepted depend on the part build style.
 */
using System.IO;
using Telnedex.Model;

namespace Telnedex.Cmb
{
  public class IncrementalCmbExtruder : CmbExtruder
  {
    public const int MaxExtrudeLayers = 200;
    public const int DefaultIncrement = 2; 

    public IncrementalCmbExtruder( string stlName, CmbInfo cmbInfo, int layerIncrement, bool baseIncluded = true) 
      : base( stlName, BeadModesFromCmb( cmbInfo ), cmbInfo, layer => 0 < layer && 0 == layer % (layerIncrement), baseIncluded )
    {
      // An old output file is removed before processing.
      if ( File.Exists( stlName ) ) 
        File.Delete( stlName );
    }

    public IncrementalCmbExtruder( string stlName, CmbInfo cmbInfo ) 
      : this( stlName, cmbInfo, IncrementFromCmbInfo( cmbInfo ), true) { }

    public static CmbBeadMode MainBeadModeFromCmb( CmbInfo cmbInfo ) 
    { 
      PartBuildStyles? partBuildStyles = PartBuildStylesExtensions.ToBuildStyle( cmbInfo.partBuildStyle );
      // beadSurface is used when the build style is missing or thin; otherwise beadInterior is
      // used.
      return !partBuildStyles.HasValue || partBuildStyles == PartBuildStyles.bsThin ? CmbBeadMode.beadSurface : CmbBeadMode.beadInterior;
    }

    public static CmbBeadMode[] BeadModesFromCmb( CmbInfo cmbInfo ) 
      => new CmbBeadMode [] { MainBeadModeFromCmb( cmbInfo ),
                              CmbBeadMode.beadPart_FIRST,
                              CmbBeadMode.beadCustomSupport,
                              CmbBeadMode.bm_FIRST,
                              CmbBeadMode.bmRasterVisible };
    public static int IncrementFromCmbInfo( CmbInfo cmbInfo )
    {
      int increment = DefaultIncrement;
      // Files with up to 200 layers use every 2nd layer. Above that, integer division sets the
      // step: for example, 450 layers gives 450 / 200 + 1 = 3, so layers 3, 6, 9 and so on are
      // kept.
      if ( MaxExtrudeLayers < cmbInfo.numLayers )
        increment = cmbInfo.numLayers / MaxExtrudeLayers + 1;
      return increment;
    }
  }
}
