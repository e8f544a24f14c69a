/*
 * Three flow boundary kinds that key IFlowOptions and are held by IRoadWidthType.FlowBoundary;
 * serialized by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Peldenor.Types
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum FlowType
    {
        Unbounded,
        SingleBounded,
        DoubleBounded
    };
}
