/*
 * Request message for a status file from a given printer, sending the printer id and file name as
 * tags 1 and 2.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"GetStatusFileRequest")]
    public class GetStatusFileRequest : IExtensible
    {

        /// <summary>
        /// Key byte 0x0A on the wire; omitted when empty.
        /// </summary>
        private string _printer_id = "";
        [ProtoMember(1, IsRequired = false, Name = @"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string printer_id
        {
            get { return _printer_id; }
            set { _printer_id = value; }
        }

        /// <summary>
        /// Key byte 0x12; a file name of "status.txt" would be written as 0x12, then 0x0A for its
        /// length, then the ten bytes.
        /// </summary>
        private string _filename = "";
        [ProtoMember(2, IsRequired = false, Name = @"filename", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string filename
        {
            get { return _filename; }
            set { _filename = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
