/*
 * Declares the protobuf-net contract PrinterHistoryResponse, wrapping a single nested
 * PrinterHistory message as field 1.
 */
#pragma warning disable CS1591, CS0612 // Missing XML comment for publicly visible type or member, Obsolete
#region Designer generated code

using ProtoBuf;
using System;

namespace PrinterService.Protobuf {
  [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name=@"PrinterHistoryResponse")]
  public class PrinterHistoryResponse : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Null by default, and not written while null. A response read without field 1 keeps history
    /// null, so readers must test for it before use.
    /// </summary>
    private PrinterService.Protobuf.PrinterHistory _history;
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"history", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue(default(PrinterService.Protobuf.PrinterHistory))]
    public PrinterService.Protobuf.PrinterHistory history {
      get { return _history; }
      set { _history = value; }
    }
    /// <summary>
    /// Undeclared fields are held here, created only when asked for, and written out again on
    /// serialization.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#endregion
#pragma warning restore CS1591, CS0612
