/*
 * Declares the protobuf-net contract SanitizedLogFile, one entry in the logs list of
 * SanitizedLogsResponse. It has type and filename strings in fields 1 and 2, and three ulong
 * values, range_start, range_end and collected_at, in fields 3 to 5.
 */
#pragma warning disable CS1591, CS0612 // Missing XML comment for publicly visible type or member, Obsolete
#region Designer generated code

using ProtoBuf;
using System;

namespace PrinterService.Protobuf {
  [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name=@"SanitizedLogFile")]
  public class SanitizedLogFile : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Both strings start as "" to match their DefaultValue. A missing field therefore reads back
    /// as "", and an empty one is never written.
    /// </summary>
    private string _type = "";
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string type {
      get { return _type; }
      set { _type = value; }
    }
    /// <summary>
    /// Length-delimited under tag byte 0x12.
    /// </summary>
    private string _filename = "";
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"filename", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string filename {
      get { return _filename; }
      set { _filename = value; }
    }
    /// <summary>
    /// The three ulong fields default to 0, and the class keeps no relation between range_start and
    /// range_end.
    /// </summary>
    private ulong _range_start;
    /// <summary>
    /// Written as an unsigned varint under tag byte 0x18, with range_end under 0x20 and
    /// collected_at under 0x28. For example, 1000 becomes 0xE8 0x07, 0 is omitted, and values near
    /// ulong.MaxValue take ten bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"range_start", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong range_start {
      get { return _range_start; }
      set { _range_start = value; }
    }
    private ulong _range_end;
    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"range_end", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong range_end {
      get { return _range_end; }
      set { _range_end = value; }
    }
    private ulong _collected_at;
    /// <summary>
    /// A collected_at of 0 is not written, so a reader sees the same 0 whether it was set or
    /// missing.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name=@"collected_at", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong collected_at {
      get { return _collected_at; }
      set { _collected_at = value; }
    }
    /// <summary>
    /// Lazily created store for undeclared fields, so they survive re-serialization.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#endregion
#pragma warning restore CS1591, CS0612
