/*
 * A protobuf-net request that carries one optional string, jsonPath. The getter returns an empty
 * string when the path was never set, and assigning null unsets it.
 */
using System.ComponentModel;

namespace Telnedex.Model
{
    [global::ProtoBuf.ProtoContract(Name = @"GetAllMaterialsJson_Request")]
    public class GetAllMaterialsJsonRequest : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// ShouldSerializejsonPath reports presence, so an explicitly empty path is still written
        /// while an unset one is left out.
        /// </summary>
        private string __pbn__jsonPath;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"jsonPath", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string jsonPath
        {
            get => __pbn__jsonPath ?? "";
            set => __pbn__jsonPath = value;
        }
        public bool ShouldSerializejsonPath() => __pbn__jsonPath != null;
        public void ResetjsonPath() => __pbn__jsonPath = null;
    }
}
