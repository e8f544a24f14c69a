/*
 * Names one model in a finished job and how many copies of it were printed; it is the element type
 * of HistoricPrintJob.parts.
 */
namespace PrinterService.Protobuf
{
    using global::System;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    [Serializable, ProtoContract(Name=@"HistoricPrintJobModel")]
    public partial class HistoricPrintJobModel : IExtensible
    {
        public HistoricPrintJobModel() {}
        
        private string _name = "";
        [ProtoMember(1, IsRequired = false, Name=@"name", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string name
        {
          get { return _name; }
          set { _name = value; }
        }
        /// <summary>
        /// Unsigned varint. A quantity of 0 is not written and decodes as 0, so a part that lists
        /// zero copies looks the same as one with no count.
        /// </summary>
        private uint _quantity = default(uint);
        [ProtoMember(2, IsRequired = false, Name=@"quantity", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint quantity
        {
          get { return _quantity; }
          set { _quantity = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
