/*
 * Carries the identifier of a session to end, as a protobuf-net message. The nullable backing
 * string lets ShouldSerializesessionID skip the field until it is set, while the getter still
 * gives callers an empty string. ResetsessionID returns the field to that unset state.
 */
using ProtoBuf;
using System.ComponentModel;
namespace Telnedex.Model
{
  [ProtoContract(Name = "EndSessionRequest")]
  public class EndSessionRequest : IExtensible
  {
    private IExtension __pbn__extensionData;
    private string __pbn__sessionID;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);
    }

    [ProtoMember(1)]
    [DefaultValue("")]
    public string sessionID
    {
      get
      {
        return this.__pbn__sessionID ?? "";
      }
      set
      {
        this.__pbn__sessionID = value;
      }
    }

    public bool ShouldSerializesessionID()
    {
      return this.__pbn__sessionID != null;
    }

    public void ResetsessionID()
    {
      this.__pbn__sessionID = null;
    }
  }
}
