/*
 * Declares the protobuf-net contract PrinterHistoryRequest. It holds printer_id and watermark
 * strings in fields 1 and 2 and the int max_job_count in field 3, all optional.
 */
#pragma warning disable CS1591, CS0612 // Missing XML comment for publicly visible type or member, Obsolete
#region Designer generated code

using ProtoBuf;
using System;

namespace PrinterService.Protobuf {
  [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name=@"PrinterHistoryRequest")]
  public class PrinterHistoryRequest : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Starts as "" to match the declared default, so an absent field 1 reads back as "".
    /// </summary>
    private string _printer_id = "";
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string printer_id {
      get { return _printer_id; }
      set { _printer_id = value; }
    }
    /// <summary>
    /// watermark goes out under tag byte 0x12 and is skipped while it equals "".
    /// </summary>
    private string _watermark = "";
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"watermark", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string watermark {
      get { return _watermark; }
      set { _watermark = value; }
    }
    /// <summary>
    /// No initializer is needed, because default(int) is 0 and matches the DefaultValue on the
    /// attribute below.
    /// </summary>
    private int _max_job_count;
    /// <summary>
    /// TwosComplement writes a plain varint. A value of 0 is skipped, 300 becomes 0x18 0xAC 0x02,
    /// and any negative value takes ten bytes because it is sign-extended to 64 bits.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"max_job_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(int))]
    public int max_job_count {
      get { return _max_job_count; }
      set { _max_job_count = value; }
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
