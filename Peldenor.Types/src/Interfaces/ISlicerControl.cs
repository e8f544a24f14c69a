/*
 * Slicer choice, Constant or Adaptive, with adaptive band height, integer sampling interval and a
 * part-support face offset.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("SlicerControl")]
    public interface ISlicerControl : IParameterClass
    {
        SlicerType SlicerAlgorithm { get; }

        double AdaptiveSlicingBandHeight { get; }

        int AdaptiveSlicingSamplingInterval { get; }

        double PartSupportFaceOffset { get; }
    }
}
