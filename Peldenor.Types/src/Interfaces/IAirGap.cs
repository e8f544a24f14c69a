/*
 * Three air gap distances: raster to raster, contour to raster, and contour to contour.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("AirGap")]
    public interface IAirGap : IParameterClass
    {
        double RasterRaster { get; }

        double ContourRaster { get; }

        double ContourContour { get; }
    }
}
