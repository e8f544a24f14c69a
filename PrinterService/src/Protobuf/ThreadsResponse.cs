/*
 * Reply to a thread request, carrying the thread listing as one optional protobuf string under tag
 * 1.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"ThreadsResponse")]
    public class ThreadsResponse : IExtensible
    {

        /// <summary>
        /// Empty by default and omitted when empty, so a reply without it decodes to an empty
        /// string, not null.
        /// </summary>
        private string _threads = "";
        [ProtoMember(1, IsRequired = false, Name = @"threads", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string threads
        {
            get { return _threads; }
            set { _threads = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
