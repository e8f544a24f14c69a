/*
 * Contour kinds numbered 0 to 4; zero is UNKNOWN_TYPE, which default(SliceContourType) also
 * yields.
 */
using ProtoBuf;

namespace Telnedex.Model
{
    [ProtoContract]
    public enum SliceContourType
    {
        UNKNOWN_TYPE = 0,
        EXTERIOR_BOUNDARY = 1,
        SPARSE_INFILL_BOUNDARY = 2,
        SOLID_FILL_BOUNDARY = 3,
        BOUNDARY_CENTERLINE = 4
    } /* SliceContourType */

} /* namespace Telnedex.Model */
