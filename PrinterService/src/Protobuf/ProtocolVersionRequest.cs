/*
 * Empty request message asking for the protocol version; it has no fields, only storage for
 * unknown ones read from the wire.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"ProtocolVersionRequest")]
    public class ProtocolVersionRequest : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
