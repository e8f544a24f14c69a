/*
 * Flow settings per FlowType, by indexer or by one property for each of its three members.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("FlowOptions")]
    public interface IFlowOptions : IParameterOptionsClass<FlowType, IFlow>
    {
        IFlow Unbounded { get; }

        IFlow SingleBounded { get; }

        IFlow DoubleBounded { get; }
    }
}
