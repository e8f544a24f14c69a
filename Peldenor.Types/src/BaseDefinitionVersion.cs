/*
 * Two definition versions, written to and read from JSON by name rather than by number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Peldenor.Types
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BaseDefinitionVersion
    {
        Legacy,
        PerLayer
    };
}
