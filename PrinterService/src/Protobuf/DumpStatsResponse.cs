/*
 * Reply to a statistics dump, carrying the collected statistics as one protobuf string field.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"DumpStatsResponse")]
    public class DumpStatsResponse : IExtensible
    {

        /// <summary>
        /// Empty by default and omitted when empty, so a reply with no statistics arrives as an
        /// empty string rather than null.
        /// </summary>
        private string _stats_data = "";
        [ProtoMember(1, IsRequired = false, Name = @"stats_data", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string stats_data
        {
            get { return _stats_data; }
            set { _stats_data = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
