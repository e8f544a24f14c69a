/*
 * Exit move settings per ExitMoveType, readable by indexer or by one property for each of its four
 * members.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("ExitMovesOptions")]
    public interface IExitMovesOptions : IParameterOptionsClass<ExitMoveType, IExitMove>
    {
        IExitMove Closed { get; }

        IExitMove Open { get; }

        IExitMove OpenSparse { get; }

        IExitMove OpenBasic { get; }
    }
}
