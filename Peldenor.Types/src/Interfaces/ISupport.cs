/*
 * Support settings: generated support, support style options, and the default BaseMode and
 * SupportType.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("Support")]
    public interface ISupport : IParameterClass
    {
        ISupportGeneration GeneratedSupport { get; }

        ISupportStyleOptions SupportStyles { get; }

        BaseMode DefaultBaseMode { get; }

        SupportType DefaultSupportType { get; }
    }
}
