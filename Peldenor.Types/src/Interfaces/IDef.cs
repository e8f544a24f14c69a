/*
 * One definition root: two materials, slice height, tolerances, slicer control and version;
 * Validate comes from IParameterRoot.
 */
using Peldenor.Types.Parameter;
using System;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("Def")]
    public interface IDef : IParameterRoot
    {
        IMaterial MaterialOne { get; }

        IMaterial MaterialTwo { get; }

        double SliceHeight { get; }

        ITolerance Tolerances { get; }

        ISlicerControl SlicerControl { get; }

        IVersion Version { get; }
    }
}
