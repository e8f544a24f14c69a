/*
 * Protocol-buffer message that pairs a model material and a support material with a slice height
 * for one envelope index. All four members are marked required, so protobuf-net writes each one
 * even when it holds a default value.
 */
using ProtoBuf;

namespace Telnedex.Model
{
    [ProtoContract]
    public class MaterialSliceHeightOverride : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1, IsRequired = true)]
        public string modelMaterial { get; set; }
        [ProtoMember(2, IsRequired = true)]
        public string supportMaterial { get; set; }
        [ProtoMember(3, IsRequired = true)]
        public float slice_height { get; set; }
        [ProtoMember(4, IsRequired = true)]
        public int envelopeIndex { get; set; }
    }
}
