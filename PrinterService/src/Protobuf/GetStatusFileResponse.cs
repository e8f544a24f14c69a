/*
 * Reply to a status file request, giving the file name as one optional protobuf string under tag
 * 1.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"GetStatusFileResponse")]
    public class GetStatusFileResponse : IExtensible
    {

        /// <summary>
        /// Starts empty like the declared default, so an unset name is not serialized and an absent
        /// one reads as empty.
        /// </summary>
        private string _filename = "";
        [ProtoMember(1, IsRequired = false, Name = @"filename", DataFormat = global::ProtoBuf.DataFormat.Default)]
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
