/*
 * Declares the protobuf-net contract UploadFileRequest, with three optional strings: printer_id,
 * filename and back_office_key as fields 1, 2 and 3.
 */
#pragma warning disable CS1591, CS0612 // Missing XML comment for publicly visible type or member, Obsolete
#region Designer generated code

using ProtoBuf;
using System;

namespace PrinterService.Protobuf {
  /// <summary>
  /// ProtoContract and ProtoMember here are the same attributes as the ProtoContractAttribute and
  /// ProtoMemberAttribute spellings used by the other contracts, since C# allows the Attribute
  /// suffix to be dropped.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UploadFileRequest")]
  public class UploadFileRequest : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Every string in this contract starts as "", matching its DefaultValue. An absent field reads
    /// back as "", and an empty one is not written.
    /// </summary>
    private string _printer_id = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string printer_id {
      get { return _printer_id; }
      set { _printer_id = value; }
    }

    /// <summary>
    /// Field 2 goes under tag byte 0x12, length-delimited.
    /// </summary>
    private string _filename = "";
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"filename", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string filename {
      get { return _filename; }
      set { _filename = value; }
    }
    private string _back_office_key = "";
    /// <summary>
    /// Field 3 uses tag byte 0x1A. It is omitted while back_office_key equals "".
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"back_office_key", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string back_office_key {
      get { return _back_office_key; }
      set { _back_office_key = value; }
    }
    /// <summary>
    /// Lazily created store for undeclared fields, so they survive being written back.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#endregion
#pragma warning restore CS1591, CS0612
