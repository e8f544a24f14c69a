/*
 * Declares the protobuf-net contract SetLicenseRequest. It holds printer_id and licenseName
 * strings in fields 1 and 2 and the bool licenseStatus in field 3, all optional.
 */
#pragma warning disable CS1591, CS0612 // Missing XML comment for publicly visible type or member, Obsolete
#region Designer generated code

using ProtoBuf;
using System;

namespace PrinterService.Protobuf {
  [global::System.Serializable, global::ProtoBuf.ProtoContractAttribute(Name=@"SetLicenseRequest")]
  public class SetLicenseRequest : global::ProtoBuf.IExtensible {
    /// <summary>
    /// The "" initializer matches the declared default, so absent and empty printer_id values read
    /// back alike.
    /// </summary>
    private string _printer_id = "";
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"printer_id", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string printer_id {
      get { return _printer_id; }
      set { _printer_id = value; }
    }
    /// <summary>
    /// Written under tag byte 0x12 only when licenseName differs from "".
    /// </summary>
    private string _licenseName = "";
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"licenseName", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string licenseName {
      get { return _licenseName; }
      set { _licenseName = value; }
    }
    /// <summary>
    /// default(bool) is false, matching the DefaultValue below, so a message without field 3 reads
    /// as false.
    /// </summary>
    private bool _licenseStatus;
    /// <summary>
    /// Encoded as a varint under tag byte 0x18. True becomes 0x18 0x01, and false is omitted, so an
    /// explicit false and a missing field look the same to the reader.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"licenseStatus", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue(default(bool))]
    public bool licenseStatus {
      get { return _licenseStatus; }
      set { _licenseStatus = value; }
    }
    /// <summary>
    /// Lazily created holder for undeclared fields, preserved across re-serialization.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#endregion
#pragma warning restore CS1591, CS0612
