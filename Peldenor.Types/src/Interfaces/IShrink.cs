/*
 * Four shrink numbers, for X, Y, XY and Z.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("Shrink")]
    public interface IShrink : IParameterClass
    {
        double X { get; }
        double Y { get; }
        double XY { get; }
        double Z { get; }
    }
}
