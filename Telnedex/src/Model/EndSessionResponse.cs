/*
 * Carries a single confirmation flag as a protobuf-net message. The bool? backing field separates
 * "never set" from "set to false". The getter reports false in both cases, but only an assigned
 * value makes ShouldSerializeconfirm true so the flag gets written. Resetconfirm clears it again.
 */
using ProtoBuf;
namespace Telnedex.Model
{
  [ProtoContract(Name = "EndSessionResponse")]
  public class EndSessionResponse : IExtensible
  {
    private IExtension __pbn__extensionData;
    private bool? __pbn__confirm;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);
    }

    [ProtoMember(1)]
    public bool confirm
    {
      get
      {
        return this.__pbn__confirm ?? false;
      }
      set
      {
        this.__pbn__confirm = new bool?(value);
      }
    }

    public bool ShouldSerializeconfirm()
    {
      return this.__pbn__confirm.HasValue;
    }

    public void Resetconfirm()
    {
      this.__pbn__confirm = new bool?();
    }
  }
}
