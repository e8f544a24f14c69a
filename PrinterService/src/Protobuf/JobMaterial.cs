/*
 * Describes one material used by a job: its name, dimension, estimated, consumed and remaining
 * amounts, optional color, display text and a support flag. A scalar member falls back to its
 * initializer when it is absent from the bytes. Members equal to their DefaultValue are not
 * written. The color is a nested message that stays null unless the data or the caller supplies
 * one.
 */
namespace PrinterService.Protobuf
{
    using global::System;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    [Serializable, ProtoContract(Name=@"JobMaterial")]
    public partial class JobMaterial : IExtensible
    {
        public JobMaterial() {}
        
        private string _name = "";
        [ProtoMember(1, IsRequired = false, Name=@"name", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string name
        {
          get { return _name; }
          set { _name = value; }
        }
        /// <summary>
        /// VOLUME is both the initial value and the DefaultValue, so VOLUME is never written. An
        /// object decoded without tag 2 reports VOLUME, not an unset state.
        /// </summary>
        private MaterialDimension _dimension = MaterialDimension.VOLUME;
        [ProtoMember(2, IsRequired = false, Name=@"dimension", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(MaterialDimension.VOLUME)]
        public MaterialDimension dimension
        {
          get { return _dimension; }
          set { _dimension = value; }
        }
        private double _estimated_amount = default(double);
        [ProtoMember(3, IsRequired = false, Name=@"estimated_amount", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(double))]
        public double estimated_amount
        {
          get { return _estimated_amount; }
          set { _estimated_amount = value; }
        }
        /// <summary>
        /// The three amounts are independent doubles. No code here keeps remaining_amount equal to
        /// any difference of the others, so each one has to be set on its own.
        /// </summary>
        private double _consumed_amount = default(double);
        [ProtoMember(4, IsRequired = false, Name=@"consumed_amount", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(double))]
        public double consumed_amount
        {
          get { return _consumed_amount; }
          set { _consumed_amount = value; }
        }
        private double _remaining_amount = default(double);
        [ProtoMember(5, IsRequired = false, Name=@"remaining_amount", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(double))]
        public double remaining_amount
        {
          get { return _remaining_amount; }
          set { _remaining_amount = value; }
        }
        /// <summary>
        /// Defaults to null, and a null color is not written, so readers must check for null before
        /// reading red, green, blue or alpha.
        /// </summary>
        private MaterialColor _color = null;
        [ProtoMember(6, IsRequired = false, Name=@"color", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public MaterialColor color
        {
          get { return _color; }
          set { _color = value; }
        }
        private string _display_name = "";
        [ProtoMember(7, IsRequired = false, Name=@"display_name", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string display_name
        {
          get { return _display_name; }
          set { _display_name = value; }
        }
        /// <summary>
        /// display_unit and display_name are plain strings with no format checks here; an empty
        /// string is left out of the encoding.
        /// </summary>
        private string _display_unit = "";
        [ProtoMember(8, IsRequired = false, Name=@"display_unit", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string display_unit
        {
          get { return _display_unit; }
          set { _display_unit = value; }
        }
        private bool _is_support = default(bool);
        [ProtoMember(9, IsRequired = false, Name=@"is_support", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(bool))]
        public bool is_support
        {
          get { return _is_support; }
          set { _is_support = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
