/*
 * A toolpath for each Region member, read by indexer with a Region key or by the same-named
 * property; six in all.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("PartFillStyle")]
    public interface IPartFillStyle : IParameterOptionsClass<Region, IToolpath>
    {
        IToolpath RegionVisibleTop { get; }
        IToolpath RegionVisibleBottom { get; }
        IToolpath RegionVisibleInternal { get; }
        IToolpath RegionCap { get; }
        IToolpath RegionBridge { get; }
        IToolpath RegionInterior { get; }
    }
}
