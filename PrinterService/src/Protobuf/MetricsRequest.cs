/*
 * Request message for metrics, with one boolean flag mapped by protobuf-net to tag 1.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"MetricsRequest")]
    public class MetricsRequest : IExtensible
    {

        /// <summary>
        /// False is the default and is not written; true is sent as key 0x08 followed by the varint
        /// 1.
        /// </summary>
        private bool _include_all;
        [ProtoMember(1, IsRequired = false, Name = @"include_all", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(default(bool))]
        public bool include_all
        {
            get { return _include_all; }
            set { _include_all = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
