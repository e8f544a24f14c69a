/*
 * Holds a color as four unsigned channels, red, green, blue and alpha, under tags 1 to 4, and is
 * nested by the material messages. A channel equal to 0 is not written. For example, red 255 with
 * the rest 0 encodes only tag 1, and decoding restores the other three as 0.
 */
namespace PrinterService.Protobuf
{
    using global::System;
    using global::ProtoBuf;
    using global::System.Collections.Generic;
    
    [Serializable, ProtoContract(Name=@"MaterialColor")]
    public partial class MaterialColor : IExtensible
    {
        public MaterialColor() {}
        
        /// <summary>
        /// Nothing here limits a channel to a byte range; any uint value is stored and encoded as a
        /// varint.
        /// </summary>
        private uint _red = default(uint);
        [ProtoMember(1, IsRequired = false, Name=@"red", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint red
        {
          get { return _red; }
          set { _red = value; }
        }
        private uint _green = default(uint);
        [ProtoMember(2, IsRequired = false, Name=@"green", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint green
        {
          get { return _green; }
          set { _green = value; }
        }
        private uint _blue = default(uint);
        [ProtoMember(3, IsRequired = false, Name=@"blue", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint blue
        {
          get { return _blue; }
          set { _blue = value; }
        }
        /// <summary>
        /// Alpha has no special handling; a zero alpha is left out and reads back as 0 like any
        /// other channel.
        /// </summary>
        private uint _alpha = default(uint);
        [ProtoMember(4, IsRequired = false, Name=@"alpha", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(uint))]
        public uint alpha
        {
          get { return _alpha; }
          set { _alpha = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
