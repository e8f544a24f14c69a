/*
 * Declares the protobuf-net contract RescheduleJobStartResponse. It pairs a printer_id string
 * (field 1) with a nested PrinterQueue message (field 2), both optional.
 */
#pragma warning disable CS1591, CS0612 // Missing XML comment for publicly visible type or member, Obsolete
#region Designer generated code

using ProtoBuf;
using System;

namespace PrinterService.Protobuf {
  [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name=@"RescheduleJobStartResponse")]
  public class RescheduleJobStartResponse : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Starts as "" so that a message lacking field 1 still gives a non-null printer_id.
    /// </summary>
    private string _printer_id = "";
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string printer_id {
      get { return _printer_id; }
      set { _printer_id = value; }
    }
    /// <summary>
    /// The default is null. A null queue is omitted on write, and a response read without field 2
    /// leaves resulting_queue null, so callers must check it.
    /// </summary>
    private PrinterService.Protobuf.PrinterQueue _resulting_queue;
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"resulting_queue", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue(default(PrinterService.Protobuf.PrinterQueue))]
    public PrinterService.Protobuf.PrinterQueue resulting_queue {
      get { return _resulting_queue; }
      set { _resulting_queue = value; }
    }
    /// <summary>
    /// Store for unrecognised fields, created on demand so a round trip keeps them.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#endregion
#pragma warning restore CS1591, CS0612
