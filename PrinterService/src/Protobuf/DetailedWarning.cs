/*
 * Holds one warning as a message string plus a list of string arguments, serialized by
 * protobuf-net and used by the detailed warning lists of PrintJob and PrinterStatus.
 */
namespace PrinterService.Protobuf
{

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="DetailedWarning")]
  public class DetailedWarning : global::ProtoBuf.IExtensible
  {
    private string _message;
    private readonly global::System.Collections.Generic.List<string> _arguments = new global::System.Collections.Generic.List<string>();
    /// <summary>
    /// Unlike the other string members, message starts as null and has no DefaultValue; IsRequired
    /// makes the serializer write it even when it is empty.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"message", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string message
    {
      get { return _message; }
      set { _message = value; }
    }
    /// <summary>
    /// Get-only over a readonly list: reading adds each tag-2 entry to this same list in wire
    /// order.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"arguments", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> arguments
    {
      get { return _arguments; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}
