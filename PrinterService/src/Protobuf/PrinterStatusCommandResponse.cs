/*
 * protobuf-net message for one printer: its id under tag 1, a bool result under tag 2 and a nested
 * PrinterStatus message under tag 3. Unknown fields are kept in the extension object.
 */
using System;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PrinterStatusCommandResponse")]
    public class PrinterStatusCommandResponse : global::ProtoBuf.IExtensible
    {
        public PrinterStatusCommandResponse() {}
        
        /// <summary>
        /// An empty id equals the DefaultValue and is not written.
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
        /// False is the default, so a false result is left out, and a missing field reads as false.
        /// </summary>
        private bool _result;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool result
        {
            get { return _result; }
            set { _result = value; }
        }
        /// <summary>
        /// Null by default. A null nested message is not written, so a reader must handle
        /// printer_status being null.
        /// </summary>
        private PrinterStatus _printer_status = null;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"printer_status", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public PrinterStatus printer_status
        {
            get { return _printer_status; }
            set { _printer_status = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
