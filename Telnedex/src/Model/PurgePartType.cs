/*
 * Purge part kinds; None is 0, so default values read as None.
 */
using ProtoBuf;

namespace Telnedex.Model {

    [ProtoContract]
    public enum PurgePartType {
        None = 0,
        Purge = 1,
        SacTower = 2
    } /* enum Telnedex.Model.PurgePartType */

} /* namespace Telnedex.Model */
