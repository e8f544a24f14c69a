/*
 * Declares the protobuf-net contract ResumeJobRequest. It holds printer_id and job_id strings in
 * fields 1 and 2 and the uint slice_number in field 3, all optional.
 */
#pragma warning disable CS1591, CS0612 // Missing XML comment for publicly visible type or member, Obsolete
#region Designer generated code

using ProtoBuf;
using System;

namespace PrinterService.Protobuf {
  [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name=@"ResumeJobRequest")]
  public class ResumeJobRequest : global::ProtoBuf.IExtensible {
    /// <summary>
    /// The "" initializer equals the declared default, so a missing field 1 reads back as "".
    /// </summary>
    private string _printer_id = "";
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string printer_id {
      get { return _printer_id; }
      set { _printer_id = value; }
    }
    /// <summary>
    /// Written under tag byte 0x12 only when job_id differs from "".
    /// </summary>
    private string _job_id = "";
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"job_id", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string job_id {
      get { return _job_id; }
      set { _job_id = value; }
    }
    /// <summary>
    /// default(uint) is 0 and matches the DefaultValue below, so a message without field 3 yields
    /// 0.
    /// </summary>
    private uint _slice_number;
    /// <summary>
    /// Written as an unsigned varint under tag byte 0x18, taking at most five bytes. For example,
    /// 200 becomes 0x18 0xC8 0x01, while 0 is omitted and cannot be told apart from a missing
    /// field.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"slice_number", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(uint))]
    public uint slice_number {
      get { return _slice_number; }
      set { _slice_number = value; }
    }
    /// <summary>
    /// Lazily created store for undeclared fields, kept across a read-then-write round trip.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#endregion
#pragma warning restore CS1591, CS0612
