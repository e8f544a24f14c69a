/*
 * Describes one value type: its name, its Types kind, validation, and conversion to and from
 * strings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Peldenor.Types
{
    public interface ITypesInfo
    {
        bool IsValid(object value);

        string Name { get; }
        Types DefType { get; }

        object FromString(string value);
        string ToString(object value);
    }
}
