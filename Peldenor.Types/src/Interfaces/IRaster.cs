/*
 * Raster settings: four switches for rasters, grid alignment, double rasters and parallel offset
 * rasters, plus road width, angle and an angle delta.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("Raster")]
    public interface IRaster : IParameterClass
    {
        bool UseRasters { get; }

        bool UseGridAlignedRasters { get; }

        bool UseDoubleRasters { get; }

        bool UseParallelOffsetRasters { get; }

        IRoadWidthType Width { get; }

        double Angle { get; }

        double AngleDelta { get; }
    }
}
