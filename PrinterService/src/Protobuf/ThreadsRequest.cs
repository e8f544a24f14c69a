/*
 * Request message for a thread dump, with one boolean flag under protobuf tag 1.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"ThreadsRequest")]
    public class ThreadsRequest : IExtensible
    {

        /// <summary>
        /// False is the default and is left off the wire; only true is sent, as the bytes 0x08
        /// 0x01.
        /// </summary>
        private bool _dump_all;
        [ProtoMember(1, IsRequired = false, Name = @"dump_all", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(default(bool))]
        public bool dump_all
        {
            get { return _dump_all; }
            set { _dump_all = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
