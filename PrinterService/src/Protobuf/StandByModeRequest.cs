/*
 * protobuf-net message with printer_id (tag 1), user (tag 2) and a StandByMode enum, mode (tag 3).
 * Unknown fields are kept by the extension object.
 */
using System;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"StandByModeRequest")]
    public class StandByModeRequest : global::ProtoBuf.IExtensible
    {
        public StandByModeRequest() {}
        
        private string _printer_id = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string printer_id
        {
            get { return _printer_id; }
            set { _printer_id = value; }
        }
        private string _user = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"user", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string user
        {
            get { return _user; }
            set { _user = value; }
        }
        /// <summary>
        /// EnergySaver is both the initial value and the DefaultValue. A request for EnergySaver
        /// therefore writes no mode field, and a reader that finds none gets EnergySaver.
        /// </summary>
        private PrinterService.Protobuf.StandByMode _mode = StandByMode.EnergySaver;
        /// <summary>
        /// TwosComplement writes the enum's underlying integer as a plain varint, so both sides
        /// must give the StandByMode members the same numeric values.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"mode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(StandByMode.EnergySaver)]
        public PrinterService.Protobuf.StandByMode mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
