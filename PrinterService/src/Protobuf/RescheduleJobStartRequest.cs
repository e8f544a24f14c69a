/*
 * Declares the protobuf-net contract RescheduleJobStartRequest. It holds printer_id and job_id
 * strings in fields 1 and 2 and the int start_delay_seconds in field 3, all optional.
 */
#pragma warning disable CS1591, CS0612 // Missing XML comment for publicly visible type or member, Obsolete
#region Designer generated code

using ProtoBuf;
using System;

namespace PrinterService.Protobuf {
  [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name=@"RescheduleJobStartRequest")]
  public class RescheduleJobStartRequest : global::ProtoBuf.IExtensible {
    /// <summary>
    /// The "" initializer equals the declared default, so absent and empty values read back alike.
    /// </summary>
    private string _printer_id = "";
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string printer_id {
      get { return _printer_id; }
      set { _printer_id = value; }
    }
    /// <summary>
    /// Length-delimited under tag byte 0x12, and not written while it equals "".
    /// </summary>
    private string _job_id = "";
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"job_id", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string job_id {
      get { return _job_id; }
      set { _job_id = value; }
    }
    /// <summary>
    /// default(int) is 0, matching the DefaultValue below, so a message read without field 3 yields
    /// 0.
    /// </summary>
    private int _start_delay_seconds;
    /// <summary>
    /// Encoded as a plain varint under tag byte 0x18. For example, 90 becomes 0x18 0x5A. A value of
    /// 0 is omitted, so it cannot be told apart from a missing field, and a negative value takes
    /// ten bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"start_delay_seconds", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(int))]
    public int start_delay_seconds {
      get { return _start_delay_seconds; }
      set { _start_delay_seconds = value; }
    }
    /// <summary>
    /// Lazily created holder for fields not declared here, so they are preserved when the message
    /// is written back.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#endregion
#pragma warning restore CS1591, CS0612
