/*
 * Declares the protobuf-net contract SupportFilesResponse, whose only content is the filename
 * string in field 1.
 */
#pragma warning disable CS1591, CS0612 // Missing XML comment for publicly visible type or member, Obsolete
#region Designer generated code

using ProtoBuf;
using System;

namespace PrinterService.Protobuf {
  [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name=@"SupportFilesResponse")]
  public class SupportFilesResponse : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Starts as "" to match its DefaultValue. A response without field 1 still yields a non-null
    /// filename, and "" itself is never sent.
    /// </summary>
    private string _filename = "";
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"filename", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string filename {
      get { return _filename; }
      set { _filename = value; }
    }
    /// <summary>
    /// Holder for fields not declared here, created only when requested.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#endregion
#pragma warning restore CS1591, CS0612
