/*
 * A protobuf-net reply that declares no fields. Anything received on the wire is kept in the
 * extension object and written again on re-encoding.
 */
namespace Telnedex.Model
{
    [global::ProtoBuf.ProtoContract(Name = @"GetAllMaterialsJson_Response")]
    public class GetAllMaterialsJsonResponse : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
