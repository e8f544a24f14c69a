/*
 * Auto-orient choices numbered 1 to 4, each with a descriptive alias of equal value; no member is
 * 0, so default(AutoOrientType) matches no name.
 */
using ProtoBuf;

namespace Telnedex.Model {

    [ProtoContract]
    public enum AutoOrientType {
        support = 1,
        area = 2,
        accuracy = 3,
        surface = 4,
        MinimumSupport = support,
        MinimumFillTime = area,
        MaximumDimensionalAccuracy = accuracy,
        MaximumPartFinish = surface,
    } /* enum AutoOrientType */

} /* namespace Telnedex.Model */
