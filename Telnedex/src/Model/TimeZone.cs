/*
 * Carries a time zone's display name and standard name as plain strings in a protobuf-net message.
 * They are not resolved against system time zones here. Each string reads as empty when unset.
 * Once assigned, it is written even if the assigned value is an empty string.
 */
using ProtoBuf;
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
namespace Telnedex.Model
{
  [ProtoContract(Name = "TimeZone")]
  public class TimeZone : IExtensible
  {
    private IExtension __pbn__extensionData;
    private string __pbn__display_name;
    private string __pbn__standard_name;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);
    }

    [ProtoMember(1)]
    [DefaultValue("")]
    public string display_name
    {
      get
      {
        return this.__pbn__display_name ?? "";
      }
      set
      {
        this.__pbn__display_name = value;
      }
    }

    /// <summary>
    /// Assigning null through the setter also makes this false, so that has the same effect as
    /// Resetdisplay_name.
    /// </summary>
    public bool ShouldSerializedisplay_name()
    {
      return this.__pbn__display_name != null;
    }

    public void Resetdisplay_name()
    {
      this.__pbn__display_name = null;
    }

    [ProtoMember(2)]
    [DefaultValue("")]
    public string standard_name
    {
      get
      {
        return this.__pbn__standard_name ?? "";
      }
      set
      {
        this.__pbn__standard_name = value;
      }
    }

    /// <summary>
    /// Follows the same rule as display_name: true for any non-null value, including an empty
    /// string.
    /// </summary>
    public bool ShouldSerializestandard_name()
    {
      return this.__pbn__standard_name != null;
    }

    public void Resetstandard_name()
    {
      this.__pbn__standard_name = null;
    }
  }
}
