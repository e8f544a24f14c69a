/*
 * Pairs a status name with the ulong time it took effect, as a two-field protobuf-net message. An
 * empty name or a zero time is left out when encoding and reads back as the same default.
 */
namespace PrinterService.Protobuf
{
    using global::System;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    [Serializable, ProtoContract(Name=@"JobStatus")]
    public partial class JobStatus : IExtensible
    {
        public JobStatus() {}
        
        /// <summary>
        /// Encoded as an unsigned varint, so large values take up to ten bytes while small ones
        /// take one.
        /// </summary>
        private ulong _status_time = default(ulong);
        [ProtoMember(1, IsRequired = false, Name=@"status_time", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(ulong))]
        public ulong status_time
        {
          get { return _status_time; }
          set { _status_time = value; }
        }
        private string _status_name = "";
        [ProtoMember(2, IsRequired = false, Name=@"status_name", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string status_name
        {
          get { return _status_name; }
          set { _status_name = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
