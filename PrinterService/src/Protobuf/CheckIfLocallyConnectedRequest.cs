/*
 * protobuf-net message with one string field, ip_address, under tag 1. The extension object keeps
 * fields with unknown tags, so they survive being read and written again.
 */
using System;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CheckIfLocallyConnectedRequest")]
    public class CheckIfLocallyConnectedRequest : global::ProtoBuf.IExtensible
    {
        public CheckIfLocallyConnectedRequest() {}
        
        /// <summary>
        /// Starts as an empty string. Because that equals its DefaultValue, protobuf-net leaves it
        /// off the wire, and a reader gets "" either way.
        /// </summary>
        private string _ip_address = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ip_address", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ip_address
        {
            get { return _ip_address; }
            set { _ip_address = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
