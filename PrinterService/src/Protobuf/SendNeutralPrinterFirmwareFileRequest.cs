/*
 * protobuf-net message with five string fields: printer_ip_address (tag 1), technology (tag 2),
 * filename (tag 3), username (tag 4) and back_office_key (tag 5). Every field starts empty and is
 * left off the wire while it stays empty. Unknown fields survive a round trip through the
 * extension object.
 */
using System;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SendNeutralPrinterFirmwareFileRequest")]
    public class SendNeutralPrinterFirmwareFileRequest : global::ProtoBuf.IExtensible
    {
        public SendNeutralPrinterFirmwareFileRequest() {}
        
        /// <summary>
        /// Only a string is kept here, and nothing in this class checks that it is a valid address.
        /// </summary>
        private string _printer_ip_address = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"printer_ip_address", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string printer_ip_address
        {
            get { return _printer_ip_address; }
            set { _printer_ip_address = value; }
        }
        /// <summary>
        /// Tag numbers, not property names, identify these fields, so tags 1 to 5 must match the
        /// sender's definition.
        /// </summary>
        private string _technology = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"technology", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string technology
        {
            get { return _technology; }
            set { _technology = value; }
        }
        /// <summary>
        /// filename is carried only as a string. This class neither checks it nor opens it.
        /// </summary>
        private string _filename = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"filename", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string filename
        {
            get { return _filename; }
            set { _filename = value; }
        }
        private string _username = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"username", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string username
        {
            get { return _username; }
            set { _username = value; }
        }
        private string _back_office_key = "";
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"back_office_key", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string back_office_key
        {
            get { return _back_office_key; }
            set { _back_office_key = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
