/*
 * Reply carrying a version string as one optional protobuf field under tag 1.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"GetVersionResponse")]
    public class GetVersionResponse : IExtensible
    {

        /// <summary>
        /// Empty by default and skipped when empty, so a reply that omits the field reads back as
        /// an empty version, not null.
        /// </summary>
        private string _version = "";
        [ProtoMember(1, IsRequired = false, Name = @"version", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string version
        {
            get { return _version; }
            set { _version = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
