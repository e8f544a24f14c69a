/*
 * One exit move: its kind, ExitEdge, an integer angle and a distance.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("ExitMove")]
    public interface IExitMove : IParameterClass
    {
        ExitMoveType MoveType { get; }

        ExitEdge ExitEdge { get; }

        int ExitAngle { get; }

        double ExitDistance { get; }
    }
}
