/*
 * A single flag for inverting model material, reached through IConfig.Invert.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("InvertOption")]
    public interface IInvertOption : IParameterClass
    {
        bool InvertModelMaterial { get; }
    }
}
