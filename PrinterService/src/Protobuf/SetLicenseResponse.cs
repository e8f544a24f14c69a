/*
 * Declares the protobuf-net contract SetLicenseResponse, whose only content is the bool
 * send_result in field 1.
 */
#pragma warning disable CS1591, CS0612 // Missing XML comment for publicly visible type or member, Obsolete
#region Designer generated code

using ProtoBuf;
using System;

namespace PrinterService.Protobuf {
  [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name=@"SetLicenseResponse")]
  public class SetLicenseResponse : global::ProtoBuf.IExtensible {
    private bool _send_result;
    /// <summary>
    /// Written as 0x08 0x01 when true and omitted when false, so a reader gets false both for an
    /// explicit false and for a missing field.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name="send_result", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue(default(bool))]
    public bool send_result {
      get { return _send_result; }
      set { _send_result = value; }
    }
    /// <summary>
    /// Unknown fields are kept here, created only on request.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#endregion
#pragma warning restore CS1591, CS0612
