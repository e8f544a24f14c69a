/*
 * protobuf-net message with a single bool, result, under tag 1. An extension object keeps unknown
 * fields across a round trip.
 */
using System;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CheckIfLocallyConnectedResponse")]
    public class CheckIfLocallyConnectedResponse : global::ProtoBuf.IExtensible
    {
        public CheckIfLocallyConnectedResponse() {}
        
        /// <summary>
        /// False equals the DefaultValue, so a false result is not written, and a missing field
        /// reads back as false.
        /// </summary>
        private bool _result;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool result
        {
            get { return _result; }
            set { _result = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
