/*
 * Reply to a health check, carrying its results as one protobuf string field under tag 1.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"HealthCheckResponse")]
    public class HealthCheckResponse : IExtensible
    {

        /// <summary>
        /// An empty result equals the declared default and is omitted, so a reply without data
        /// decodes to an empty string.
        /// </summary>
        private string _healthcheck_data = "";
        [ProtoMember(1, IsRequired = false, Name = @"healthcheck_data", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string healthcheck_data
        {
            get { return _healthcheck_data; }
            set { _healthcheck_data = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
