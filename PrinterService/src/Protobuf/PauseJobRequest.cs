/*
 * Declares the protobuf-net contract PauseJobRequest, holding two optional strings: printer_id as
 * field 1 and job_id as field 2.
 */
#pragma warning disable CS1591, CS0612 // Missing XML comment for publicly visible type or member, Obsolete
#region Designer generated code

using ProtoBuf;
using System;

namespace PrinterService.Protobuf {
  [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name=@"PauseJobRequest")]
  public class PauseJobRequest : global::ProtoBuf.IExtensible {
    /// <summary>
    /// The "" initializer equals the declared default. Absent and empty values both read back as
    /// "", and neither is written.
    /// </summary>
    private string _printer_id = "";
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string printer_id {
      get { return _printer_id; }
      set { _printer_id = value; }
    }
    private string _job_id = "";
    /// <summary>
    /// Tag byte 0x12, length-delimited. For example, job_id "42" becomes 0x12 0x02 0x34 0x32.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"job_id", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string job_id {
      get { return _job_id; }
      set { _job_id = value; }
    }
    /// <summary>
    /// Created on demand to keep fields this contract does not declare, so a read-then-write round
    /// trip preserves them.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#endregion
#pragma warning restore CS1591, CS0612
