/*
 * Request message that moves a job within a printer's queue, giving the printer and job ids plus
 * the job's old and new positions as four optional protobuf fields.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"ReorderPrinterQueueRequest")]
    public class ReorderPrinterQueueRequest : IExtensible
    {

        /// <summary>
        /// Tag 1; like the job id at tag 2, it is omitted when empty.
        /// </summary>
        private string _printer_id = "";
        [ProtoMember(1, IsRequired = false, Name = @"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string printer_id
        {
            get { return _printer_id; }
            set { _printer_id = value; }
        }

        private string _job_id = "";
        [ProtoMember(2, IsRequired = false, Name = @"job_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string job_id
        {
            get { return _job_id; }
            set { _job_id = value; }
        }

        /// <summary>
        /// Tag 3, plain varint; zero is the default and is not sent, so position 0 and a missing
        /// value read alike. An old position of 3 goes out as 0x18 0x03.
        /// </summary>
        private int _old_position;
        [ProtoMember(3, IsRequired = false, Name = @"old_position", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int old_position
        {
            get { return _old_position; }
            set { _old_position = value; }
        }

        /// <summary>
        /// Tag 4, key byte 0x20; TwosComplement encodes a negative value such as -1 as a ten-byte
        /// varint rather than a zigzag one.
        /// </summary>
        private int _new_position;
        [ProtoMember(4, IsRequired = false, Name = @"new_position", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int new_position
        {
            get { return _new_position; }
            set { _new_position = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
