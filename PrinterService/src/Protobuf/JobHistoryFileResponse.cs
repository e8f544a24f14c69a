/*
 * Reply to a job history request, returning the file name as one optional protobuf string under
 * tag 1.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"JobHistoryFileResponse")]
    public class JobHistoryFileResponse : IExtensible
    {

        /// <summary>
        /// Empty matches the declared default, so it is not written, and a missing field reads back
        /// as empty.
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
