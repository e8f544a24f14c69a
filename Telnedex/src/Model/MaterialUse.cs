/*
 * Material roles; 0 is UNKNOWN_USE, and the lower-case names alias 1 and 2.
 */
using ProtoBuf;

namespace Telnedex.Model {

    [ProtoContract]
    public enum MaterialUse {
        UNKNOWN_USE = 0,
        MODEL_USE = 1,
        SUPPORT_USE = 2,
        model = MODEL_USE,
        support = SUPPORT_USE
    }
} /* namespace Telnedex.Model */
