/*
 * Reply to a firmware send, returning the printer's status as a nested PrinterStatus message under
 * protobuf tag 1.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"SendFirmwareFileResponse")]
    public class SendFirmwareFileResponse : IExtensible
    {

        /// <summary>
        /// Null by default and skipped when null; a reply lacking tag 1 leaves it null, so check it
        /// before use.
        /// </summary>
        private PrinterStatus _printer_status = null;
        [ProtoMember(1, IsRequired = false, Name = @"printer_status", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public PrinterStatus printer_status
        {
            get { return _printer_status; }
            set { _printer_status = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
