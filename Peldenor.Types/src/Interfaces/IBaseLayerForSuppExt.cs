/*
 * Which material a base layer uses, Main or Alt, and its ZDelta value; IBaseLayer extends it.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("BaseLayerForSuppExt")]
    public interface IBaseLayerForSuppExt : IParameterClass
    {
        MaterialType MaterialType { get; }

        double ZDelta { get; }
    }
}
