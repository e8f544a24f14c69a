/*
 * Reply carrying the protocol version as one optional protobuf string under tag 1.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"ProtocolVersionResponse")]
    public class ProtocolVersionResponse : IExtensible
    {

        /// <summary>
        /// Empty by default and omitted when empty; if a peer's reply lacks the field, it appears
        /// here as an empty version string.
        /// </summary>
        private string _protocol_version = "";
        [ProtoMember(1, IsRequired = false, Name = @"protocol_version", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string protocol_version
        {
            get { return _protocol_version; }
            set { _protocol_version = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
