/*
 * A protobuf-net reply to the purge-part request that carries a single success flag. Unknown wire
 * fields are kept in the extension object.
 */
using System.ComponentModel;

namespace Telnedex.Model
{
    [global::ProtoBuf.ProtoContract(Name = @"GeneratePurgePartRepresentation_Response")]
    public class GeneratePurgePartRepresentationResponse : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Unset reads as false, so a reply in which the flag was never written looks like a
        /// failure. ShouldSerializewas_successful shows whether the flag was present.
        /// </summary>
        private bool? __pbn__was_successful;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"was_successful", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(false)]
        public bool was_successful
        {
            get => __pbn__was_successful ?? default;
            set => __pbn__was_successful = value;
        }
        public bool ShouldSerializewas_successful() => __pbn__was_successful != null;
        public void Resetwas_successful() => __pbn__was_successful = null;
    }
}
