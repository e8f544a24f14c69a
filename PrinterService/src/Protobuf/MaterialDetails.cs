/*
 * Groups a list of Property entries under a details_namespace string, and appears as the repeated
 * material_details of PrintMaterial.
 */
namespace PrinterService.Protobuf
{
    using global::System;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    [Serializable, ProtoContract(Name=@"MaterialDetails")]
    public partial class MaterialDetails : IExtensible
    {
        public MaterialDetails() {}
        
        private string _details_namespace = "";
        [ProtoMember(1, IsRequired = false, Name=@"details_namespace", DataFormat = DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string details_namespace
        {
          get { return _details_namespace; }
          set { _details_namespace = value; }
        }
        /// <summary>
        /// Readonly and created with the object, so it is never null. Decoding adds items to it,
        /// and an empty list writes no tag 2, so empty and absent decode alike.
        /// </summary>
        private readonly List<Property> _properties = new List<Property>();
        [ProtoMember(2, Name=@"properties", DataFormat = DataFormat.Default)]
        public List<Property> properties
        {
          get { return _properties; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
