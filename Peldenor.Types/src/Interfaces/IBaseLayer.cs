/*
 * Adds layer kind, contour and raster widths, raster air gap and raster angle to the inherited
 * material and ZDelta.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("BaseLayer")]
    public interface IBaseLayer : IBaseLayerForSuppExt
    {
        BaseLayerType LayerType { get; }

        double ContourWidth { get; }

        double RasterWidth { get; }

        double RasterAirGap { get; }

        double RasterAngle { get; }
    }
}
