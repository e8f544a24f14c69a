/*
 * Describes the material loaded in one printer bay: bay number, name, dimension, remaining and
 * original amounts, optional color, display text, three flags and a list of MaterialDetails
 * groups. Each scalar is skipped on write when it equals its default and restored from its
 * initializer on read. Flags and amounts are stored as given, so nothing here derives
 * is_running_out from the amounts or enforces that only one material per bay is active.
 */
namespace PrinterService.Protobuf
{
    using global::System;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    [Serializable, ProtoContract(Name=@"PrintMaterial")]
    public partial class PrintMaterial : IExtensible
    {
        public PrintMaterial() {}
        
        /// <summary>
        /// Bay 0 is the default and is not written, so a material in bay 0 decodes the same as one
        /// with no bay set.
        /// </summary>
        private uint _bay = default(uint);
        [ProtoMember(1, IsRequired = false, Name=@"bay", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint bay
        {
          get { return _bay; }
          set { _bay = value; }
        }
        private string _name = "";
        [ProtoMember(2, IsRequired = false, Name=@"name", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string name
        {
          get { return _name; }
          set { _name = value; }
        }
        /// <summary>
        /// VOLUME is the default and is never written; a reader of data without tag 3 sees VOLUME.
        /// </summary>
        private MaterialDimension _dimension = MaterialDimension.VOLUME;
        [ProtoMember(3, IsRequired = false, Name=@"dimension", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(MaterialDimension.VOLUME)]
        public MaterialDimension dimension
        {
          get { return _dimension; }
          set { _dimension = value; }
        }
        /// <summary>
        /// Remaining and original amounts are independent doubles; nothing checks that remaining
        /// stays between zero and original_amount.
        /// </summary>
        private double _remaining_amount = default(double);
        [ProtoMember(4, IsRequired = false, Name=@"remaining_amount", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(double))]
        public double remaining_amount
        {
          get { return _remaining_amount; }
          set { _remaining_amount = value; }
        }
        private double _original_amount = default(double);
        [ProtoMember(5, IsRequired = false, Name=@"original_amount", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(double))]
        public double original_amount
        {
          get { return _original_amount; }
          set { _original_amount = value; }
        }
        /// <summary>
        /// Readonly and never null. Decoding appends groups to whatever the list already holds, so
        /// reusing an instance for a second decode keeps the old entries.
        /// </summary>
        private readonly List<MaterialDetails> _material_details = new List<MaterialDetails>();
        [ProtoMember(6, Name=@"material_details", DataFormat = DataFormat.Default)]
        public List<MaterialDetails> material_details
        {
          get { return _material_details; }
        }

        /// <summary>
        /// Null until set or decoded, and a null color writes nothing, so check for null before
        /// reading its channels.
        /// </summary>
        private MaterialColor _color = null;
        [ProtoMember(7, IsRequired = false, Name=@"color", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public MaterialColor color
        {
          get { return _color; }
          set { _color = value; }
        }
        private string _display_name = "";
        [ProtoMember(8, IsRequired = false, Name=@"display_name", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string display_name
        {
          get { return _display_name; }
          set { _display_name = value; }
        }
        private bool _active = default(bool);
        [ProtoMember(9, IsRequired = false, Name=@"active", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(bool))]
        public bool active
        {
          get { return _active; }
          set { _active = value; }
        }
        /// <summary>
        /// is_running_out is a separate flag; false is left out of the bytes, as it is for active
        /// and is_support.
        /// </summary>
        private bool _is_running_out = default(bool);
        [ProtoMember(10, IsRequired = false, Name=@"is_running_out", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(bool))]
        public bool is_running_out
        {
          get { return _is_running_out; }
          set { _is_running_out = value; }
        }
        private string _display_unit = "";
        [ProtoMember(11, IsRequired = false, Name=@"display_unit", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string display_unit
        {
          get { return _display_unit; }
          set { _display_unit = value; }
        }
        private bool _is_support = default(bool);
        [ProtoMember(12, IsRequired = false, Name=@"is_support", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(bool))]
        public bool is_support
        {
          get { return _is_support; }
          set { _is_support = value; }
        }
        /// <summary>
        /// Fields with tags this class does not map are kept here and written back when the object
        /// is serialized again.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
