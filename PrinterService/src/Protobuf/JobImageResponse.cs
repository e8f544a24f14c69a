/*
 * Declares the protobuf-net contract JobImageResponse, whose only content is the image_filepath
 * string in field 1.
 */
#pragma warning disable CS1591, CS0612 // Missing XML comment for publicly visible type or member, Obsolete
#region Designer generated code

using ProtoBuf;
using System;

namespace PrinterService.Protobuf {
  [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name=@"JobImageResponse")]
  public class JobImageResponse : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Starts as "" to match the declared default. A response read without field 1 therefore still
    /// holds a non-null string.
    /// </summary>
    private string _image_filepath = "";
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"image_filepath", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string image_filepath {
      get { return _image_filepath; }
      set { _image_filepath = value; }
    }
    /// <summary>
    /// Unknown fields are parked here, created only when requested, and written out again.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#endregion
#pragma warning restore CS1591, CS0612
