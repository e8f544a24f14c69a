/*
 * protobuf-net message with one bool, result, under tag 2. Unknown fields are kept by the
 * extension object.
 */
using System;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SendVendorAuthResponse")]
    public class SendVendorAuthResponse : global::ProtoBuf.IExtensible
    {
        public SendVendorAuthResponse() {}
        
        private bool _result;
        /// <summary>
        /// The field is matched by tag 2 on the wire, so the peer must use 2 as well. A false value
        /// is not written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool result
        {
            get { return _result; }
            set { _result = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
