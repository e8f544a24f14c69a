/*
 * Part settings, fill style options and toolpath control, reached from IMaterial.AsPart.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("Part")]
    public interface IPart : IParameterClass
    {
        IPartFillStyleOptions PartFillStyles { get; }

        IToolpathControl ToolpathControl { get; }
    }
}
