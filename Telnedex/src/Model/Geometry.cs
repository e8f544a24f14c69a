/*
 * Protocol-buffer message types for outline geometry: a ContourData holds a list of Contour
 * entries, and each Contour holds an ordered list of Vector points. Both keep unknown fields in an
 * extension object, so those fields survive a read-and-write round trip.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Telnedex.Model
{
	[ProtoContract]
    public class Contour : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1)]
        public List<Vector> points { get; } = new List<Vector>();
    }
	[ProtoContract]
    public class ContourData : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1)]
        public List<Contour> contours { get; } = new List<Contour>();
    }
}
