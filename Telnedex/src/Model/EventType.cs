/*
 * Two event kinds, 1 and 2, each with an alias name; no member has value 0.
 */
using ProtoBuf;

namespace Telnedex.Model
{
    [ProtoContract]
    public enum EventType
    {
        OPERATION_PROGRESS_EVT = 1,
        OPERATION_MESSAGE_EVT = 2,
        ProgressEvent = OPERATION_PROGRESS_EVT,
        MessageEvent = OPERATION_MESSAGE_EVT
    } /* enum EventType */

} /* namespace Telnedex.Model */
