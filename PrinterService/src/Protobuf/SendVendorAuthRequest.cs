/*
 * protobuf-net message with one string, user_auth, under tag 1. Unknown fields are kept by the
 * extension object.
 */
using System;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SendVendorAuthRequest")]
    public class SendVendorAuthRequest : global::ProtoBuf.IExtensible
    {
        public SendVendorAuthRequest() {}
        
        /// <summary>
        /// Empty equals the DefaultValue and is not written, so an empty value and a missing one
        /// read back the same.
        /// </summary>
        private string _user_auth = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"user_auth", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string user_auth
        {
            get { return _user_auth; }
            set { _user_auth = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
