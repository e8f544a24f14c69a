/*
 * Carries three current temperature values (current_part, current_support and current_envelope) as
 * unsigned 32-bit fields in one protobuf-net message, and keeps unknown tags in its extension
 * object.
 */
namespace PrinterService.Protobuf
{

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"Temperature")]
  public class Temperature : global::ProtoBuf.IExtensible
  {
    private uint _current_part = default(uint);
    /// <summary>
    /// FixedSize writes each value as 4 bytes, so 25 takes 4 bytes rather than 1 as a varint. A
    /// value of 0 equals the default and is omitted, so a reading of 0 looks the same as no
    /// reading. As uint, the fields cannot hold negative values, and no unit or scale is set here.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"current_part", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint current_part
    {
      get { return _current_part; }
      set { _current_part = value; }
    }
    private uint _current_support = default(uint);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"current_support", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint current_support
    {
      get { return _current_support; }
      set { _current_support = value; }
    }
    private uint _current_envelope = default(uint);
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"current_envelope", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint current_envelope
    {
      get { return _current_envelope; }
      set { _current_envelope = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
}
