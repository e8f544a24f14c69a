/*
 * Carries an array of 32-bit integers as repeated field 1 of a protobuf-net message. Unknown
 * fields read from the wire are kept in the extension object.
 */
using ProtoBuf;
namespace Telnedex.Model
{
  [ProtoContract(Name = "Int32Array")]
  public class Int32Array : IExtensible
  {
    private IExtension __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);
    }

    [ProtoMember(1)]
    public int[] elements { get; set; }
  }
}
