/*
 * Declares the protobuf-net contract PausePrinterRequest, with two optional strings: printer_id as
 * field 1 and user as field 2.
 */
#pragma warning disable CS1591, CS0612 // Missing XML comment for publicly visible type or member, Obsolete
#region Designer generated code

using ProtoBuf;
using System;

namespace PrinterService.Protobuf {
  [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name=@"PausePrinterRequest")]
  public class PausePrinterRequest : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Initialized to "" so that a message lacking field 1 still yields a non-null printer_id.
    /// </summary>
    private string _printer_id = "";
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string printer_id {
      get { return _printer_id; }
      set { _printer_id = value; }
    }
    private string _user = "";
    /// <summary>
    /// Written under tag byte 0x12 only when user differs from "". An empty user and a missing one
    /// read back the same.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"user", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string user {
      get { return _user; }
      set { _user = value; }
    }
    /// <summary>
    /// Holds unrecognised fields, created only on request, so they are written back unchanged.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#endregion
#pragma warning restore CS1591, CS0612
