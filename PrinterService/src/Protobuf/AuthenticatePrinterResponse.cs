/*
 * Reply message for authenticating a printer, carrying one boolean outcome that protobuf-net reads
 * and writes under tag 1.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"AuthenticatePrinterResponse")]
    public class AuthenticatePrinterResponse : IExtensible
    {

        private bool _result;
        /// <summary>
        /// Because the default is false, a false result is not written, and an absent field reads
        /// back as false.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"result", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(default(bool))]
        public bool result
        {
            get { return _result; }
            set { _result = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
