/*
 * Eight part fill styles keying IPartFillStyleOptions; the first six names match
 * ToolpathAlgorithm's members.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Peldenor.Types
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PartFillStyleType
    {
        Solid,
        Sparse,
        Semisparse,
        Doublesparse,
        Hexagram,
        Permtriangular,
        Flex,
        Highdensity,
    }
}
