/*
 * Maps an enum key to one parameter class; TKey is contravariant and must be a value type.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("ParameterOptions")]
    public interface IParameterOptionsClass<in TKey, TValue> : IParameterClass, IParameterChoicesClass
        where TKey : struct
        where TValue : IParameterClass
    {
        TValue this[TKey key] { get; }
    }
}
