/*
 * Reports the outcome of a job operation as a protobuf-net message: which operation ran, whether
 * it failed, and a text message. Each field has a nullable backing value. ShouldSerialize* writes
 * only fields that were assigned, and Reset* clears them back to unset. When unset, the getters
 * supply the enum's zero value, false, or an empty string.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;
namespace Telnedex.Model
{
  [ProtoContract(Name = "OperationMessage")]
  public class OperationMessage : IExtensible
  {
    private IExtension __pbn__extensionData;
    private JobOperations? __pbn__operation;
    private bool? __pbn__error;
    private string __pbn__message;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);
    }

    [ProtoMember(1)]
    [DefaultValue(JobOperations.UNKNOWN)]
    public JobOperations operation
    {
      get
      {
        // When unset this yields default(JobOperations), the enum's zero value.
        return this.__pbn__operation.GetValueOrDefault();
      }
      set
      {
        this.__pbn__operation = new JobOperations?(value);
      }
    }

    public bool ShouldSerializeoperation()
    {
      return this.__pbn__operation.HasValue;
    }

    public void Resetoperation()
    {
      this.__pbn__operation = new JobOperations?();
    }

    [ProtoMember(2)]
    public bool error
    {
      get
      {
        // An unset flag reads as false, so only ShouldSerializeerror tells a reported success
        // apart from a flag that was never sent.
        return this.__pbn__error ?? false;
      }
      set
      {
        this.__pbn__error = new bool?(value);
      }
    }

    public bool ShouldSerializeerror()
    {
      return this.__pbn__error.HasValue;
    }

    public void Reseterror()
    {
      this.__pbn__error = new bool?();
    }

    [ProtoMember(3)]
    [DefaultValue("")]
    public string message
    {
      get
      {
        // Unset reads as an empty string. An assigned empty string is still written, because
        // ShouldSerializemessage checks only for null.
        return this.__pbn__message ?? "";
      }
      set
      {
        this.__pbn__message = value;
      }
    }

    public bool ShouldSerializemessage()
    {
      return this.__pbn__message != null;
    }

    public void Resetmessage()
    {
      this.__pbn__message = null;
    }
  }
}
