/*
 * Request message for a printer's configuration file, naming the printer and the file as two
 * optional protobuf strings.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"GetConfigRequest")]
    public class GetConfigRequest : IExtensible
    {

        /// <summary>
        /// Tag 1; empty is the default and is not written.
        /// </summary>
        private string _printer_id = "";
        [ProtoMember(1, IsRequired = false, Name = @"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string printer_id
        {
            get { return _printer_id; }
            set { _printer_id = value; }
        }

        /// <summary>
        /// Tag 2; both fields decode to empty strings when absent, so the receiver cannot tell an
        /// empty name from a missing one.
        /// </summary>
        private string _filename = "";
        [ProtoMember(2, IsRequired = false, Name = @"filename", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string filename
        {
            get { return _filename; }
            set { _filename = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
