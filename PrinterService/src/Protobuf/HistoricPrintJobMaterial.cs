/*
 * Records how much of one material a finished job used, pairing actual and estimated amounts with
 * a unit, a support flag and a display name. It is the element type of
 * HistoricPrintJob.material_usage. Members equal to their defaults are not written, so a zero
 * amount or a false flag is left out of the bytes and restored from the field initializers on
 * read.
 */
namespace PrinterService.Protobuf
{
    using global::System;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    [Serializable, ProtoContract(Name=@"HistoricPrintJobMaterial")]
    public partial class HistoricPrintJobMaterial : IExtensible
    {
        public HistoricPrintJobMaterial() {}
        
        private string _name = "";
        [ProtoMember(1, IsRequired = false, Name=@"name", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string name
        {
          get { return _name; }
          set { _name = value; }
        }
        /// <summary>
        /// Both amounts are doubles stored independently. Nothing here checks that they share the
        /// unit or that actual stays near the estimate, and negative or NaN values are accepted.
        /// </summary>
        private double _actual_amount = default(double);
        [ProtoMember(2, IsRequired = false, Name=@"actual_amount", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(double))]
        public double actual_amount
        {
          get { return _actual_amount; }
          set { _actual_amount = value; }
        }
        private double _estimated_amount = default(double);
        [ProtoMember(3, IsRequired = false, Name=@"estimated_amount", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(double))]
        public double estimated_amount
        {
          get { return _estimated_amount; }
          set { _estimated_amount = value; }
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
        /// Encoded as a varint 1 when true; false is skipped because it equals the default.
        /// </summary>
        private bool _is_support = default(bool);
        [ProtoMember(5, IsRequired = false, Name=@"is_support", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(bool))]
        public bool is_support
        {
          get { return _is_support; }
          set { _is_support = value; }
        }
        private string _display_name = "";
        [ProtoMember(6, IsRequired = false, Name=@"display_name", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string display_name
        {
          get { return _display_name; }
          set { _display_name = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
