/*
 * Parameter root holding an invert option, a default definition and further definitions; tagged
 * "Def" like IDef.
 */
using Peldenor.Types.Parameter;
using System.Collections.Generic;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("Def")]
    public interface IConfig : IParameterRoot
    {
        IInvertOption Invert { get; }
        IDef Default { get; }
        IEnumerable<IDef> Definitions { get; }
    }
}
