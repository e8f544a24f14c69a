/*
 * Describes a printer as a protobuf-net message. It holds identification strings, firmware,
 * printer and API version strings, a technology string, a material_precision number and a list of
 * extra Property entries for display. String members default to empty and are left out when empty,
 * so a missing field and an empty one decode the same way. The list is created with the object and
 * filled by adding decoded entries.
 */
namespace PrinterService.Protobuf
{
    using global::System;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    [Serializable, ProtoContract(Name=@"PrinterInfo")]
    public partial class PrinterInfo : IExtensible
    {
        public PrinterInfo() {}
        
        private string _vendor = "";
        [ProtoMember(1, IsRequired = false, Name=@"vendor", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string vendor
        {
          get { return _vendor; }
          set { _vendor = value; }
        }
        private string _model = "";
        [ProtoMember(2, IsRequired = false, Name=@"model", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string model
        {
          get { return _model; }
          set { _model = value; }
        }
        /// <summary>
        /// firmware_version, printer_version and api_version are separate free-form strings;
        /// nothing here parses or compares them.
        /// </summary>
        private string _firmware_version = "";
        [ProtoMember(3, IsRequired = false, Name=@"firmware_version", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string firmware_version
        {
          get { return _firmware_version; }
          set { _firmware_version = value; }
        }
        /// <summary>
        /// Unsigned varint. A precision of 0 equals the default and is not written, so a reader
        /// cannot tell an explicit 0 from an unset value.
        /// </summary>
        private uint _material_precision = default(uint);
        [ProtoMember(4, IsRequired = false, Name=@"material_precision", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint material_precision
        {
          get { return _material_precision; }
          set { _material_precision = value; }
        }
        private string _serial_number = "";
        [ProtoMember(5, IsRequired = false, Name=@"serial_number", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string serial_number
        {
          get { return _serial_number; }
          set { _serial_number = value; }
        }
        /// <summary>
        /// Readonly and never null; entries are added rather than assigned. A decode into an
        /// existing instance appends after any entries already present.
        /// </summary>
        private readonly List<Property> _custom_displayable_properties = new List<Property>();
        [ProtoMember(6, Name=@"custom_displayable_properties", DataFormat = DataFormat.Default)]
        public List<Property> custom_displayable_properties
        {
          get { return _custom_displayable_properties; }
        }
        private string _printer_version = "";
        [ProtoMember(7, IsRequired = false, Name=@"printer_version", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string printer_version
        {
          get { return _printer_version; }
          set { _printer_version = value; }
        }
        private string _api_version = "";
        [ProtoMember(8, IsRequired = false, Name=@"api_version", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string api_version
        {
          get { return _api_version; }
          set { _api_version = value; }
        }
        private string _technology = "";
        [ProtoMember(9, IsRequired = false, Name=@"technology", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string technology
        {
          get { return _technology; }
          set { _technology = value; }
        }
        /// <summary>
        /// Keeps fields whose tags this class does not map. protobuf-net creates it lazily, so
        /// objects decoded without such fields allocate nothing extra.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
