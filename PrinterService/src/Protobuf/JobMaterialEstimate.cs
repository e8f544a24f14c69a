/*
 * Carries a per-material forecast for a job: the material's name, dimension, color and display
 * text, the bay it sits in, its current, original and after-completion amounts, and two flags.
 * Amounts and flags are stored as given, so any link between remaining_amount_after_completion and
 * material_will_deplete is up to whoever fills the object. Members equal to their defaults are
 * skipped on write and restored from their initializers on read.
 */
namespace PrinterService.Protobuf
{
    using global::System;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    [Serializable, ProtoContract(Name=@"JobMaterialEstimate")]
    public partial class JobMaterialEstimate : IExtensible
    {
        public JobMaterialEstimate() {}
        
        private string _name = "";
        [ProtoMember(1, IsRequired = false, Name=@"name", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string name
        {
          get { return _name; }
          set { _name = value; }
        }
        /// <summary>
        /// VOLUME is the initial and default value, so a VOLUME estimate writes no tag 2, and any
        /// reader that finds no tag 2 sees VOLUME.
        /// </summary>
        private MaterialDimension _dimension = MaterialDimension.VOLUME;
        [ProtoMember(2, IsRequired = false, Name=@"dimension", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(MaterialDimension.VOLUME)]
        public MaterialDimension dimension
        {
          get { return _dimension; }
          set { _dimension = value; }
        }
        private MaterialColor _color = null;
        [ProtoMember(3, IsRequired = false, Name=@"color", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public MaterialColor color
        {
          get { return _color; }
          set { _color = value; }
        }
        private string _display_name = "";
        [ProtoMember(4, IsRequired = false, Name=@"display_name", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string display_name
        {
          get { return _display_name; }
          set { _display_name = value; }
        }
        /// <summary>
        /// current_amount, original_amount and remaining_amount_after_completion are separate
        /// doubles; nothing here computes one from the others or rejects a negative result.
        /// </summary>
        private double _current_amount = default(double);
        [ProtoMember(5, IsRequired = false, Name=@"current_amount", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(double))]
        public double current_amount
        {
          get { return _current_amount; }
          set { _current_amount = value; }
        }
        private double _original_amount = default(double);
        [ProtoMember(6, IsRequired = false, Name=@"original_amount", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(double))]
        public double original_amount
        {
          get { return _original_amount; }
          set { _original_amount = value; }
        }
        private double _remaining_amount_after_completion = default(double);
        [ProtoMember(7, IsRequired = false, Name=@"remaining_amount_after_completion", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(double))]
        public double remaining_amount_after_completion
        {
          get { return _remaining_amount_after_completion; }
          set { _remaining_amount_after_completion = value; }
        }
        /// <summary>
        /// A bay of 0 equals the default and is not written, so on read it cannot be told apart
        /// from an estimate that named no bay.
        /// </summary>
        private uint _bay = default(uint);
        [ProtoMember(8, IsRequired = false, Name=@"bay", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint bay
        {
          get { return _bay; }
          set { _bay = value; }
        }
        /// <summary>
        /// Declared before tags 9 and 10 but carries tag 11. The tag number, not the order of
        /// declaration, identifies the field on the wire, so renumbering it breaks existing data.
        /// </summary>
        private string _display_unit = "";
        [ProtoMember(11, IsRequired = false, Name=@"display_unit", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string display_unit
        {
          get { return _display_unit; }
          set { _display_unit = value; }
        }
        /// <summary>
        /// Set independently of the amounts; a true value is written as varint 1, while false is
        /// left out.
        /// </summary>
        private bool _material_will_deplete = default(bool);
        [ProtoMember(9, IsRequired = false, Name=@"material_will_deplete", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(bool))]
        public bool material_will_deplete
        {
          get { return _material_will_deplete; }
          set { _material_will_deplete = value; }
        }
        /// <summary>
        /// False is the default, so an absent tag 10 and an explicit false decode the same way.
        /// </summary>
        private bool _material_present = default(bool);
        [ProtoMember(10, IsRequired = false, Name=@"material_present", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(bool))]
        public bool material_present
        {
          get { return _material_present; }
          set { _material_present = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
