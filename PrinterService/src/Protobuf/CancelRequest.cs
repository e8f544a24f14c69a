/*
 * Request message asking to cancel an earlier request by its id, with a flag for a forced cancel;
 * both fields are optional protobuf-net members.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"CancelRequest")]
    public class CancelRequest : IExtensible
    {

        /// <summary>
        /// Tag 1, length-delimited; if left empty it is not sent, and the receiver sees an empty
        /// id.
        /// </summary>
        private string _request_id_to_cancel = "";
        [ProtoMember(1, IsRequired = false, Name = @"request_id_to_cancel", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string request_id_to_cancel
        {
            get { return _request_id_to_cancel; }
            set { _request_id_to_cancel = value; }
        }

        /// <summary>
        /// Tag 2 varint, with field key byte 0x10; only a true value is written, since false is the
        /// default.
        /// </summary>
        private bool _force_cancel;
        [ProtoMember(2, IsRequired = false, Name = @"force_cancel", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(default(bool))]
        public bool force_cancel
        {
            get { return _force_cancel; }
            set { _force_cancel = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
