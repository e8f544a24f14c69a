/*
 * A toolpath for each of the six SupportRegion members, read by indexer with a SupportRegion key
 * or by the matching property.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("SupportFillStyle")]
    public interface ISupportFillStyle : IParameterOptionsClass<SupportRegion, IToolpath>
    {
        IToolpath RegionBasic { get; }
        IToolpath RegionInterior { get; }
        IToolpath RegionPerforation { get; }
        IToolpath RegionInterfaceTopFirst { get; }
        IToolpath RegionInterfaceTopSecond { get; }
        IToolpath RegionInterfaceBottom { get; }
    }
}
