/*
 * protobuf-net message with four string fields: printer_id (tag 1), filename (tag 2), username
 * (tag 3) and back_office_key (tag 4). Each one starts empty and is left off the wire while it
 * stays empty. Unknown fields are kept in the extension object.
 */
using System;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SendLicenseFileRequest")]
    public class SendLicenseFileRequest : global::ProtoBuf.IExtensible
    {
        public SendLicenseFileRequest() {}
        
        /// <summary>
        /// Fields are identified on the wire by tag number, so a new field needs an unused tag, not
        /// one of 1 to 4.
        /// </summary>
        private string _printer_id = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string printer_id
        {
            get { return _printer_id; }
            set { _printer_id = value; }
        }
        /// <summary>
        /// filename is carried only as a string. This class neither checks it nor opens it.
        /// </summary>
        private string _filename = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"filename", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string filename
        {
            get { return _filename; }
            set { _filename = value; }
        }
        private string _username = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"username", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string username
        {
            get { return _username; }
            set { _username = value; }
        }
        private string _back_office_key = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"back_office_key", DataFormat = global::ProtoBuf.DataFormat.Default)]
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
