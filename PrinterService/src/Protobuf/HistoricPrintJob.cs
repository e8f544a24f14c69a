/*
 * Describes one finished print job as a protobuf-net message. It has string identifiers and a
 * status, four ulong timing values, and repeated child messages for material use, properties,
 * capabilities and parts. A scalar member is skipped on write when it equals its DefaultValue, so
 * after decoding an empty string or a zero time looks the same as an absent one. The four lists
 * are created with the object and have no setters; protobuf-net fills them by adding decoded items
 * to the existing list. Unknown tags are kept in the extension object so they survive a round
 * trip.
 */
namespace PrinterService.Protobuf
{
    using global::System;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    [Serializable, ProtoContract(Name=@"HistoricPrintJob")]
    public partial class HistoricPrintJob : IExtensible
    {
        public HistoricPrintJob() {}
        
        private string _id = "";
        [ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string id
        {
          get { return _id; }
          set { _id = value; }
        }
        private string _name = "";
        [ProtoMember(2, IsRequired = false, Name=@"name", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string name
        {
          get { return _name; }
          set { _name = value; }
        }
        private string _owner = "";
        [ProtoMember(3, IsRequired = false, Name=@"owner", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string owner
        {
          get { return _owner; }
          set { _owner = value; }
        }
        /// <summary>
        /// completion_status is free text; no set of allowed values is enforced here.
        /// </summary>
        private string _completion_status = "";
        [ProtoMember(4, IsRequired = false, Name=@"completion_status", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string completion_status
        {
          get { return _completion_status; }
          set { _completion_status = value; }
        }
        /// <summary>
        /// Times and durations are stored exactly as given; no code here keeps actual_duration
        /// equal to end_time minus start_time or compares it with estimated_duration.
        /// </summary>
        private ulong _start_time = default(ulong);
        [ProtoMember(5, IsRequired = false, Name=@"start_time", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(ulong))]
        public ulong start_time
        {
          get { return _start_time; }
          set { _start_time = value; }
        }
        private ulong _end_time = default(ulong);
        [ProtoMember(6, IsRequired = false, Name=@"end_time", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(ulong))]
        public ulong end_time
        {
          get { return _end_time; }
          set { _end_time = value; }
        }
        private ulong _actual_duration = default(ulong);
        [ProtoMember(7, IsRequired = false, Name=@"actual_duration", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(ulong))]
        public ulong actual_duration
        {
          get { return _actual_duration; }
          set { _actual_duration = value; }
        }
        private ulong _estimated_duration = default(ulong);
        [ProtoMember(8, IsRequired = false, Name=@"estimated_duration", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(ulong))]
        public ulong estimated_duration
        {
          get { return _estimated_duration; }
          set { _estimated_duration = value; }
        }
        /// <summary>
        /// Readonly and never null, so callers add to it instead of replacing it. Deserializing
        /// into an instance that already has items appends the decoded entries after them rather
        /// than clearing the list.
        /// </summary>
        private readonly List<HistoricPrintJobMaterial> _material_usage = new List<HistoricPrintJobMaterial>();
        [ProtoMember(9, Name=@"material_usage", DataFormat = DataFormat.Default)]
        public List<HistoricPrintJobMaterial> material_usage
        {
          get { return _material_usage; }
        }
  
        private readonly List<Property> _properties = new List<Property>();
        /// <summary>
        /// Repeated field 10; an empty list writes nothing, so an empty list and an absent one
        /// decode the same way.
        /// </summary>
        [ProtoMember(10, Name=@"properties", DataFormat = DataFormat.Default)]
        public List<Property> properties
        {
          get { return _properties; }
        }

        private string _detailed_history_id = "";
        [ProtoMember(11, IsRequired = false, Name=@"detailed_history_id", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string detailed_history_id
        {
          get { return _detailed_history_id; }
          set { _detailed_history_id = value; }
        }

        /// <summary>
        /// Tag numbers jump from 11 to 14. Data arriving under tag 12 or 13 matches no property
        /// here and lands in the extension object.
        /// </summary>
        private string _mivovex_id = "";
        [ProtoMember(14, IsRequired = false, Name=@"mivovex_id", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string mivovex_id
        {
          get { return _mivovex_id; }
          set { _mivovex_id = value; }
        }
        
        private readonly List<Capability> _job_capabilities = new List<Capability>();
        [ProtoMember(15, Name=@"job_capabilities", DataFormat = DataFormat.Default)]
        public List<Capability> job_capabilities
        {
            get { return _job_capabilities; }
        }

        /// <summary>
        /// Each entry carries a name and a quantity. Entries with the same name are kept as
        /// separate entries, since nothing here merges them.
        /// </summary>
        private readonly List<HistoricPrintJobModel> _parts = new List<HistoricPrintJobModel>();
        [ProtoMember(16, Name=@"parts", DataFormat = DataFormat.Default)]
        public List<HistoricPrintJobModel> parts
        {
            get { return _parts; }
        }

        private string _queue_id = "";
        [ProtoMember(17, IsRequired = false, Name=@"queue_id", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string queue_id
        {
          get { return _queue_id; }
          set { _queue_id = value; }
        }

        /// <summary>
        /// Holds fields with unrecognized tags. It is created only when protobuf-net asks with
        /// createIfMissing set, and re-serializing a decoded job writes those fields back.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
