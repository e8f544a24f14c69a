/*
 * Request message for a job history file, naming the printer and the history entry as two optional
 * protobuf strings under tags 1 and 2.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"JobHistoryFileRequest")]
    public class JobHistoryFileRequest : IExtensible
    {

        /// <summary>
        /// Omitted from the output when empty, like every string field here.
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
        /// Tag 2, key byte 0x12; if left empty it is absent on the wire, and the reader sees an
        /// empty id.
        /// </summary>
        private string _job_detailed_history_id = "";
        [ProtoMember(2, IsRequired = false, Name = @"job_detailed_history_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string job_detailed_history_id
        {
            get { return _job_detailed_history_id; }
            set { _job_detailed_history_id = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
