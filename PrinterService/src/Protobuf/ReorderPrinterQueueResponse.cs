/*
 * Reply to a queue reorder, echoing the printer id and carrying the reordered queue as a nested
 * PrinterQueue message.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"ReorderPrinterQueueResponse")]
    public class ReorderPrinterQueueResponse : IExtensible
    {

        /// <summary>
        /// Tag 1, omitted when empty like the other strings here.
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
        /// Null by default and not written when null; a reply without tag 2 leaves it null, so
        /// callers must check before reading the queue.
        /// </summary>
        private PrinterQueue _resulting_queue = null;
        [ProtoMember(2, IsRequired = false, Name = @"resulting_queue", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public PrinterQueue resulting_queue
        {
            get { return _resulting_queue; }
            set { _resulting_queue = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
