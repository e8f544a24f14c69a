/*
 * Wraps snapshot bytes with their length for data-contract serialization; both are set only in the
 * constructor.
 */
using System.Runtime.Serialization;

namespace Common.Data.Messages
{
    [DataContract]
    public class JobSnapshotStream
    {
        public JobSnapshotStream(byte[] stream)
        {
            Stream = stream;
            // A null array gives length zero.
            Length = stream == null ? 0 : stream.Length;
        }

        [DataMember]
        public byte[] Stream { get; private set; }

        [DataMember]
        public int Length { get; private set; }
    }
}
