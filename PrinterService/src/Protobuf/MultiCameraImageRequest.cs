/*
 * Request message naming the printer whose multi-camera images are wanted, as one optional
 * protobuf string under tag 1.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"MultiCameraImageRequest")]
    public class MultiCameraImageRequest : IExtensible
    {

        /// <summary>
        /// An empty id matches the declared default and is not serialized; the receiver then reads
        /// an empty string.
        /// </summary>
        private string _printer_id = "";
        [ProtoMember(1, IsRequired = false, Name = @"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string printer_id
        {
            get { return _printer_id; }
            set { _printer_id = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
