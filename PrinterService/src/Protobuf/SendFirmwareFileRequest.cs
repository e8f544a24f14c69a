/*
 * Request message for sending a firmware file to a printer, carrying the printer id, file name,
 * user name and a back office key as four optional protobuf strings under tags 1 to 4.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"SendFirmwareFileRequest")]
    public class SendFirmwareFileRequest : IExtensible
    {

        /// <summary>
        /// Tag 1, key byte 0x0A; omitted when empty.
        /// </summary>
        private string _printer_id = "";
        [ProtoMember(1, IsRequired = false, Name = @"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string printer_id
        {
            get { return _printer_id; }
            set { _printer_id = value; }
        }

        private string _filename = "";
        [ProtoMember(2, IsRequired = false, Name = @"filename", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string filename
        {
            get { return _filename; }
            set { _filename = value; }
        }

        /// <summary>
        /// Tag 3, key byte 0x1A; its value is sent as UTF-8 text.
        /// </summary>
        private string _username = "";
        [ProtoMember(3, IsRequired = false, Name = @"username", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string username
        {
            get { return _username; }
            set { _username = value; }
        }

        /// <summary>
        /// Tag 4, key byte 0x22; as with the other three, an empty value matches the default, is
        /// not written, and reads back as empty rather than null.
        /// </summary>
        private string _back_office_key = "";
        [ProtoMember(4, IsRequired = false, Name = @"back_office_key", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string back_office_key
        {
            get { return _back_office_key; }
            set { _back_office_key = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
