/*
 * Holds one timestamped reading, a name, a numeric value and its unit, as a protobuf-net message
 * with tags 1 to 4. Each property keeps its initial value until it is set. Any member whose value
 * equals its DefaultValue is left out of the encoded bytes, so a reader sees that same default
 * after decoding.
 */
namespace PrinterService.Protobuf
{
    using global::System;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    [Serializable, ProtoContract(Name=@"HistoricCanisterValue")]
    public partial class HistoricCanisterValue : IExtensible
    {
        public HistoricCanisterValue() {}
        
        /// <summary>
        /// Written as a plain varint because of TwosComplement; a timestamp of 0 is skipped on
        /// write and reads back as 0.
        /// </summary>
        private ulong _timestamp = default(ulong);
        [ProtoMember(1, IsRequired = false, Name=@"timestamp", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(ulong))]
        public ulong timestamp
        {
          get { return _timestamp; }
          set { _timestamp = value; }
        }
        private string _event_name = "";
        [ProtoMember(2, IsRequired = false, Name=@"event_name", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string event_name
        {
          get { return _event_name; }
          set { _event_name = value; }
        }
        private double _value = default(double);
        [ProtoMember(3, IsRequired = false, Name=@"value", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(double))]
        public double value
        {
          get { return _value; }
          set { _value = value; }
        }
        private string _unit = "";
        [ProtoMember(4, IsRequired = false, Name=@"unit", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string unit
        {
          get { return _unit; }
          set { _unit = value; }
        }
        /// <summary>
        /// Keeps fields with unknown tags from incoming data, so they are written back out when the
        /// object is serialized again.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
