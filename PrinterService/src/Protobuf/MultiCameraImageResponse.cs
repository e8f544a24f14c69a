/*
 * Reply carrying two image file paths as separate optional protobuf strings under tags 1 and 2.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using global::ProtoBuf;

namespace PrinterService.Protobuf
{
    [Serializable, ProtoContract(Name = @"MultiCameraImageResponse")]
    public class MultiCameraImageResponse : IExtensible
    {

        /// <summary>
        /// Tag 1; each path is written only when it is non-empty, so either one can be absent on
        /// its own.
        /// </summary>
        private string _image_filepath1 = "";
        [ProtoMember(1, IsRequired = false, Name = @"image_filepath1", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string image_filepath1
        {
            get { return _image_filepath1; }
            set { _image_filepath1 = value; }
        }

        /// <summary>
        /// Tag 2, key byte 0x12; a reply with just the first path leaves this as an empty string.
        /// </summary>
        private string _image_filepath2 = "";
        [ProtoMember(2, IsRequired = false, Name = @"image_filepath2", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string image_filepath2
        {
            get { return _image_filepath2; }
            set { _image_filepath2 = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
