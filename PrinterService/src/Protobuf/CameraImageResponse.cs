/*
 * Reply message giving where a captured camera image was stored, as one string path under protobuf
 * tag 1.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"CameraImageResponse")]
    public class CameraImageResponse : IExtensible
    {

        /// <summary>
        /// An empty path equals the default and is skipped when writing, so a reply without the
        /// field yields an empty string.
        /// </summary>
        private string _image_filepath = "";
        [ProtoMember(1, IsRequired = false, Name = @"image_filepath", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string image_filepath
        {
            get { return _image_filepath; }
            set { _image_filepath = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
