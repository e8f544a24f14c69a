/*
 * Carries the session identifier of a start-session response, as a protobuf-net message. A null
 * backing field means unset: the getter then returns an empty string and ShouldSerializesessionID
 * is false, so nothing is written. ResetsessionID restores that state.
 */
using ProtoBuf;
using System.ComponentModel;
namespace Telnedex.Model
{
  [ProtoContract(Name = "StartSessionResponse")]
  public class StartSessionResponse : IExtensible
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
