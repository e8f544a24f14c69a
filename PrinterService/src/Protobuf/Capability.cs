/*
 * Carries a name string, an enabled flag and a capability_reason string as one protobuf-net
 * message, each under a fixed tag number; PrintJob keeps a list of these.
 */
namespace PrinterService.Protobuf
{

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"Capability")]
  public class Capability : global::ProtoBuf.IExtensible
  {
    private string _name = "";
    /// <summary>
    /// Because the DefaultValue matches the initializer, an empty name is not written, and reading
    /// a message without tag 1 leaves it as "", so empty and absent look the same.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string name
    {
      get { return _name; }
      set { _name = value; }
    }
    private bool _enabled = default(bool);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"enabled", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool enabled
    {
      get { return _enabled; }
      set { _enabled = value; }
    }
    private string _capability_reason = "";
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"capability_reason", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string capability_reason
    {
      get { return _capability_reason; }
      set { _capability_reason = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Unknown tags met while reading are kept in extensionObject, which is created only when
    /// createIfMissing is true, so they survive a read-then-write round trip.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
}
