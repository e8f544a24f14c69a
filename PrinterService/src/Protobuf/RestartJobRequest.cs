/*
 * Declares the protobuf-net contract RestartJobRequest, with three optional strings: printer_id,
 * job_id and owner as fields 1, 2 and 3.
 */
#pragma warning disable CS1591, CS0612 // Missing XML comment for publicly visible type or member, Obsolete
#region Designer generated code

using ProtoBuf;
using System;

namespace PrinterService.Protobuf {
  [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name=@"RestartJobRequest")]
  public class RestartJobRequest : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Each string here starts as "", matching its DefaultValue, so a missing field reads back as
    /// "" rather than null.
    /// </summary>
    private string _printer_id = "";
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string printer_id {
      get { return _printer_id; }
      set { _printer_id = value; }
    }
    private string _job_id = "";
    /// <summary>
    /// Tag byte 0x12, length-delimited, and skipped while it equals "".
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"job_id", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string job_id {
      get { return _job_id; }
      set { _job_id = value; }
    }
    /// <summary>
    /// Field 3 uses tag byte 0x1A. For example, owner "x" becomes 0x1A 0x01 0x78, while "" is not
    /// written.
    /// </summary>
    private string _owner = "";
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"owner", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string owner {
      get { return _owner; }
      set { _owner = value; }
    }
    /// <summary>
    /// Lazily created store for undeclared fields, so they survive being re-serialized.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#endregion
#pragma warning restore CS1591, CS0612
