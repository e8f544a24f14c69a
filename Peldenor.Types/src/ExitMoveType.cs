/*
 * Four exit move kinds, serialized by name; also the key type that indexes IExitMovesOptions.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Peldenor.Types
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ExitMoveType
    {
        Closed,
        Open,
        OpenSparse,
        OpenBasic,
    }
}
