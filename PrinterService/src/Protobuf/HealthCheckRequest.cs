/*
 * Request message for a health check, with one boolean flag under protobuf tag 1.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"HealthCheckRequest")]
    public class HealthCheckRequest : IExtensible
    {

        /// <summary>
        /// Defaults to false, which is not written; only a true value puts the two bytes 0x08 0x01
        /// on the wire.
        /// </summary>
        private bool _run_all;
        [ProtoMember(1, IsRequired = false, Name = @"run_all", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(default(bool))]
        public bool run_all
        {
            get { return _run_all; }
            set { _run_all = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
