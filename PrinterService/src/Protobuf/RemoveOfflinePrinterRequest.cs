/*
 * protobuf-net message that names a printer by a string printer_id under tag 1. Fields with
 * unknown tags are kept by the extension object.
 */
using System;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RemoveOfflinePrinterRequest")]
    public class RemoveOfflinePrinterRequest : global::ProtoBuf.IExtensible
    {
        public RemoveOfflinePrinterRequest() {}
        
        /// <summary>
        /// An empty id equals its DefaultValue and is not written, so a reader cannot tell an empty
        /// id from a missing one.
        /// </summary>
        private string _printer_id = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string printer_id
        {
            get { return _printer_id; }
            set { _printer_id = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
