/*
 * Request message that names a printer and a job to remove from that printer's queue, serialized
 * by protobuf-net as two optional strings.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"DeleteQueuedJobRequest")]
    public class DeleteQueuedJobRequest : IExtensible
    {

        /// <summary>
        /// Tag 1; on the wire its key byte is 0x0A, followed by the UTF-8 length and bytes.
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
        /// Tag 2, key byte 0x12; an empty job id is not written, matching the declared default.
        /// </summary>
        private string _job_id = "";
        [ProtoMember(2, IsRequired = false, Name = @"job_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string job_id
        {
            get { return _job_id; }
            set { _job_id = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
