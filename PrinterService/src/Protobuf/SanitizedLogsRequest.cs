/*
 * Declares the protobuf-net contract SanitizedLogsRequest, with three optional strings:
 * printer_id, watermark and request_type as fields 1, 2 and 3.
 */
#pragma warning disable CS1591, CS0612 // Missing XML comment for publicly visible type or member, Obsolete
#region Designer generated code

using ProtoBuf;
using System;

namespace PrinterService.Protobuf {
  [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name=@"SanitizedLogsRequest")]
  public class SanitizedLogsRequest : global::ProtoBuf.IExtensible {
    /// <summary>
    /// The "" initializers here equal the declared defaults. Every absent string reads back as "",
    /// and an empty one is not written.
    /// </summary>
    private string _printer_id = "";
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string printer_id {
      get { return _printer_id; }
      set { _printer_id = value; }
    }
    /// <summary>
    /// Sent under tag byte 0x12. This watermark is a separate field from the one in
    /// SanitizedLogsResponse, and nothing here links the two.
    /// </summary>
    private string _watermark = "";
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"watermark", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string watermark {
      get { return _watermark; }
      set { _watermark = value; }
    }
    private string _request_type = "";
    /// <summary>
    /// Field 3 uses tag byte 0x1A. For example, "a" becomes 0x1A 0x01 0x61.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"request_type", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string request_type {
      get { return _request_type; }
      set { _request_type = value; }
    }
    /// <summary>
    /// Lazily created holder for unrecognised fields, so a read-then-write round trip keeps them.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#endregion
#pragma warning restore CS1591, CS0612
