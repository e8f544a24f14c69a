/*
 * Protocol Buffers contracts for one cmb query, with a request holding a cmb path, an stl path and
 * a zPauses flag. The response returns a CmbInfo, the z pauses as an Int32Array and a list of
 * diagnostics. Each scalar keeps a nullable backing field, so protobuf-net can tell a field that
 * was never set from one set to its default.
 */
using System.ComponentModel;
using ProtoBuf;

namespace Telnedex.Model
{
    [ProtoContract()]
    public class GetCmbInfoRequest : IExtensible {
      private IExtension __pbn__extensionData;
      /// <summary>
      /// Holds fields whose tags this contract does not declare, so they survive a read and write
      /// round trip; the store is only created when createIfMissing is true.
      /// </summary>
      IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

      [ProtoMember(1)]
      [DefaultValue("")]
      public string cmbFilePath
      {
          get { return __pbn__cmbFilePath ?? ""; }
          set { __pbn__cmbFilePath = value; }
      }
      /// <summary>
      /// protobuf-net finds this method by name and writes tag 1 only when it returns true, so an
      /// empty string that was assigned is still sent, while null or ResetcmbFilePath leaves the
      /// tag off.
      /// </summary>
      public bool ShouldSerializecmbFilePath() => __pbn__cmbFilePath != null;
      public void ResetcmbFilePath() => __pbn__cmbFilePath = null;
      private string __pbn__cmbFilePath;

      [ProtoMember(2)]
      [DefaultValue("")]
      public string stlFilePath
      {
          get { return __pbn__stlFilePath ?? ""; }
          set { __pbn__stlFilePath = value; }
      }
      public bool ShouldSerializestlFilePath() => __pbn__stlFilePath != null;
      public void ResetstlFilePath() => __pbn__stlFilePath = null;
      private string __pbn__stlFilePath;

      [ProtoMember(3)]
      public bool zPauses
      {
          get { return __pbn__zPauses.GetValueOrDefault(); }
          set { __pbn__zPauses = value; }
      }
      public bool ShouldSerializezPauses() => __pbn__zPauses != null;
      public void ResetzPauses() => __pbn__zPauses = null;
      /// <summary>
      /// The getter reads false both when this is unset and when it was set to false, but only the
      /// second case is written.
      /// </summary>
      private bool? __pbn__zPauses;

    }


    [ProtoContract()]
    public class GetCmbInfoResponse : IExtensible {
      private IExtension __pbn__extensionData;
      IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

      [ProtoMember(1)]
      public Telnedex.Model.CmbInfo cmbInfo { get; set; }

      [ProtoMember(2)]
      public Telnedex.Model.Int32Array  zPauses { get; set; }


      /// <summary>
      /// Tag 3 is not declared in this class, so data under it goes to the extension data. The list
      /// has no setter and starts empty, so deserialized entries are appended to it.
      /// </summary>
      [ProtoMember(4)]
      public System.Collections.Generic.List<Telnedex.Model.DiagnosticInfo> diagnostic_info { get; } = new System.Collections.Generic.List<Telnedex.Model.DiagnosticInfo>();

    }

}
