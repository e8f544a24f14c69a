/*
 * Four editability levels, numbered 0 to 3, plus alias names; JSON reading accepts either kind of
 * name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Peldenor.Types.Parameter;

namespace Peldenor.Types
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Editability
    {
        Hidden,
        Development,
        PartTuning,
        EndUse,

        // The names the parameter catalogues use, same values.
        Locked = Hidden,
        UpdatableInExit = Hidden,
        Technician = Development,
        Service = PartTuning,
        IndirectlyControllable = PartTuning,
        User = EndUse,
        Controllable = EndUse
    };
}
