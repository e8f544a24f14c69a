/*
 * Six support regions keying ISupportFillStyle, which has a property named for each member;
 * serialized by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Peldenor.Types
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SupportRegion
    {
        RegionBasic,
        RegionInterior,
        RegionPerforation,
        RegionInterfaceTopFirst,
        RegionInterfaceTopSecond,
        RegionInterfaceBottom,
    }
}
