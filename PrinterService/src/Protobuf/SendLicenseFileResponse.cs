/*
 * protobuf-net message holding one nested PrinterStatus under tag 1, plus an extension object for
 * unknown fields.
 */
using System;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SendLicenseFileResponse")]
    public class SendLicenseFileResponse : global::ProtoBuf.IExtensible
    {
        public SendLicenseFileResponse() {}
        
        /// <summary>
        /// Null by default. A null status is not written, so a reader can receive a response with
        /// no printer_status.
        /// </summary>
        private PrinterStatus _printer_status = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"printer_status", DataFormat = global::ProtoBuf.DataFormat.Default)]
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
