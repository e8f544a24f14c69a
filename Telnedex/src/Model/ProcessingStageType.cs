using ProtoBuf;

namespace Telnedex.Model
{
    [ProtoContract]
    public enum ProcessingStageType
    {
        /// <summary>
        /// The values are 1, 2 and 4, powers of two, yet the enum has no Flags attribute.
        /// </summary>
        TOOLPATH = 1,
        SUPPORTS = 2,
        SLICE = 4,
        /// <summary>
        /// Full processing, from slicing on.
        /// </summary>
        basic = SLICE
    } /* ProcessingStageType */

} /* namespace Telnedex.Model */
