/*
 * protobuf-net message with two strings: error_message under tag 2 and user_message_code under tag
 * 3. Unknown fields are kept in the extension object.
 */
using System;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ErrorResponse")]
    public class ErrorResponse : global::ProtoBuf.IExtensible
    {
        public ErrorResponse() {}
        
        private string _error_message = "";
        /// <summary>
        /// Fields are matched on the wire by tag number, not by name, so 2 and 3 must stay equal to
        /// the peer's definition. Renaming a property alone does not change the wire format.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"error_message", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string error_message
        {
            get { return _error_message; }
            set { _error_message = value; }
        }
        /// <summary>
        /// Empty by default. Because empty equals its DefaultValue, it is left off the wire when
        /// empty.
        /// </summary>
        private string _user_message_code = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"user_message_code", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string user_message_code
        {
            get { return _user_message_code; }
            set { _user_message_code = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
