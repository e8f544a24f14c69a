/*
 * Groups tolerances and slicer control, the same pair that IDef also exposes.
 */
using Peldenor.Types.Parameter;
using System;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("Environment")]
    public interface IEnvironment : IParameterClass
    {
        ITolerance Tolerances { get; }

        ISlicerControl SlicerControl { get; }
    }
}
