/*
 * Six part fill regions, serialized by name; the key type of IPartFillStyle, which has a property
 * for each member.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Drawing;

namespace Peldenor.Types
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Region
    {
        RegionVisibleTop,
        RegionVisibleBottom,
        RegionVisibleInternal,
        RegionCap,
        RegionBridge,
        RegionInterior
    };
}
