/*
 * Five support kinds, serialized by name; ISupport.DefaultSupportType holds the default one.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Peldenor.Types.Parameter;

namespace Peldenor.Types
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SupportType
    {
        Convex,
        Sparse,
        Basic,
        Surround,
        Breakaway
    };
}
