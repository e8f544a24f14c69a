/*
 * Three support grow modes, serialized by name, sharing member names with GrowAmount.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Peldenor.Types
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SupportGrowMode
    {
        NoGrow,
        GrowSmall,
        GrowAll
    }
}
