/*
 * Raster penetration: a constant factor, two switches, and arrays of length-based and angle-based
 * values.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("RasterPenetration")]
    public interface IRasterPenetration : IParameterClass
    {
        double ConstantFactor { get; }

        bool UseLength { get; }

        bool UseAngle { get; }

        double[] LengthBasedArray { get; }

        double[] AngleBasedArray { get; }
    }
}
