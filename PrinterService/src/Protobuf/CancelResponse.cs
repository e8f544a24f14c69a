/*
 * Reply to a cancel request, reporting the outcome as free text in one protobuf string field.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"CancelResponse")]
    public class CancelResponse : IExtensible
    {

        /// <summary>
        /// Unlike the authentication reply, the result here is a string; empty is the default and
        /// is omitted when serialized.
        /// </summary>
        private string _result = "";
        [ProtoMember(1, IsRequired = false, Name = @"result", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string result
        {
            get { return _result; }
            set { _result = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
