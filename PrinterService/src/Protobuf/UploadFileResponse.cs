/*
 * Declares the protobuf-net contract UploadFileResponse, whose only content is the bool
 * send_result in field 1.
 */
#pragma warning disable CS1591, CS0612 // Missing XML comment for publicly visible type or member, Obsolete
#region Designer generated code

using ProtoBuf;
using System;

namespace PrinterService.Protobuf {
  [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name=@"UploadFileResponse")]
  public class UploadFileResponse : global::ProtoBuf.IExtensible {
    private bool _send_result;
    /// <summary>
    /// True is written as 0x08 0x01 and false is skipped, so a reader cannot tell an explicit false
    /// from a missing field.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name="send_result", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue(default(bool))]
    public bool send_result {
      get { return _send_result; }
      set { _send_result = value; }
    }
    /// <summary>
    /// Keeps unrecognised fields for re-serialization, created on demand.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#endregion
#pragma warning restore CS1591, CS0612
