/*
 * Pairs two integer toolpath values in a protobuf-net message. Each is backed by an int?, so an
 * unset value reads as 0 but is skipped on the wire, while an explicit 0 is written.
 */
using ProtoBuf;
using System.Diagnostics.CodeAnalysis;
namespace Telnedex.Model
{
  [ProtoContract(Name = "PlacementTuple")]
  public class PlacementTuple : IExtensible
  {
    private IExtension __pbn__extensionData;
    private int? __pbn__toolpath1;
    private int? __pbn__toolpath2;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);
    }

    [ProtoMember(1)]
    public int toolpath1
    {
      get
      {
        // To tell an explicit 0 from a missing value, check ShouldSerializetoolpath1.
        return this.__pbn__toolpath1 ?? 0;
      }
      set
      {
        this.__pbn__toolpath1 = new int?(value);
      }
    }

    public bool ShouldSerializetoolpath1()
    {
      return this.__pbn__toolpath1.HasValue;
    }

    public void Resettoolpath1()
    {
      // Returns toolpath1 to unset, so the getter again reads 0 and serialization omits the field.
      this.__pbn__toolpath1 = new int?();
    }

    [ProtoMember(2)]
    public int toolpath2
    {
      get
      {
        return this.__pbn__toolpath2 ?? 0;
      }
      set
      {
        this.__pbn__toolpath2 = new int?(value);
      }
    }

    public bool ShouldSerializetoolpath2()
    {
      return this.__pbn__toolpath2.HasValue;
    }

    public void Resettoolpath2()
    {
      this.__pbn__toolpath2 = new int?();
    }
  }
}
