/*
 * Reply to a metrics request, carrying the metrics as one optional protobuf string under tag 1.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"MetricsResponse")]
    public class MetricsResponse : IExtensible
    {

        /// <summary>
        /// Empty by default and omitted when empty, so a reply without metrics decodes to an empty
        /// string, not null.
        /// </summary>
        private string _metrics_data = "";
        [ProtoMember(1, IsRequired = false, Name = @"metrics_data", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string metrics_data
        {
            get { return _metrics_data; }
            set { _metrics_data = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
