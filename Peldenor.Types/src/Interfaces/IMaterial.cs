/*
 * One material: name and tip strings, flow, raster penetration, shrink, travel limits, exit moves
 * and curve breakup, plus separate part and support settings through AsPart and AsSupport.
 */
using Peldenor.Types.Parameter;
using System;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("Material")]
    public interface IMaterial : IParameterClass
    {
        String MaterialName { get; }
        String Tip { get; }

        IFlowOptions Flow { get; }

        IRasterPenetration RasterPenetration { get; }

        IShrink Shrink { get; }

        ITravelLimits TravelLimits { get; }

        IExitMovesOptions ExitMoves { get; }

        ICurveBreakup CurveBreakup { get; }

        IPart AsPart { get; }

        ISupport AsSupport { get; }
    }
}
