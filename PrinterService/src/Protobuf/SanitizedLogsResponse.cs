/*
 * Declares the protobuf-net contract SanitizedLogsResponse. It holds a watermark string in field 1
 * and a repeated field 2 of SanitizedLogFile messages, exposed as a list.
 */
#pragma warning disable CS1591, CS0612 // Missing XML comment for publicly visible type or member, Obsolete
#region Designer generated code

using ProtoBuf;
using System;
using System.Collections.Generic;

namespace PrinterService.Protobuf {
  [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name=@"SanitizedLogsResponse")]
  public class SanitizedLogsResponse : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Starts as "" to match the declared default, so a missing field 1 reads back as "" and an
    /// empty one is not written.
    /// </summary>
    private string _watermark = "";
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"watermark", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string watermark {
      get { return _watermark; }
      set { _watermark = value; }
    }
    /// <summary>
    /// The list is created once and never replaced. Deserialization appends into it, so reading
    /// into an already-filled instance adds to the existing entries.
    /// </summary>
    private readonly global::System.Collections.Generic.List<PrinterService.Protobuf.SanitizedLogFile> _logs = new global::System.Collections.Generic.List<PrinterService.Protobuf.SanitizedLogFile>();
    /// <summary>
    /// Each element is written as its own length-delimited entry under tag byte 0x12. An empty list
    /// writes nothing, and a reader then sees an empty, non-null list.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(2, Name=@"logs", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PrinterService.Protobuf.SanitizedLogFile> logs {
      get { return _logs; }
    }
  
    /// <summary>
    /// Store for undeclared fields, created on demand.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#endregion
#pragma warning restore CS1591, CS0612
