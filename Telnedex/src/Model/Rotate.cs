/*
 * Protocol Buffers pair for a rotate call on a cmb. The request names a printer type, the source
 * cmb path, a rotationInZ value, an stl path with an optional FloatArray transform, an output file
 * name and version, and a variableWidth flag. The response gives back a CmbInfo, a delta Vector
 * and the stl bounding box. Scalars use nullable backing fields with ShouldSerialize and Reset
 * methods, so only assigned values are sent.
 */
using ProtoBuf;
using System.ComponentModel;

namespace Telnedex.Model
{
    [ProtoContract()]
    public class RotateCmbRequest : IExtensible {
      private IExtension __pbn__extensionData;
      IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

      [ProtoMember(1)]
      [DefaultValue(Telnedex.Model.PrinterType.bst1230)]
      public Telnedex.Model.PrinterType printerType
      {
          get { return __pbn__printerType.GetValueOrDefault(); }
          set { __pbn__printerType = value; }
      }
      public bool ShouldSerializeprinterType() => __pbn__printerType != null;
      public void ResetprinterType() => __pbn__printerType = null;
      private Telnedex.Model.PrinterType? __pbn__printerType;

      [ProtoMember(2)]
      [DefaultValue("")]
      public string cmbFilePath
      {
          get { return __pbn__cmbFilePath ?? ""; }
          set { __pbn__cmbFilePath = value; }
      }
      public bool ShouldSerializecmbFilePath() => __pbn__cmbFilePath != null;
      public void ResetcmbFilePath() => __pbn__cmbFilePath = null;
      private string __pbn__cmbFilePath;

      [ProtoMember(3)]
      [DefaultValue(0d)]
      public double rotationInZ
      {
          // Unset reads 0, the same as an explicit rotation of 0; DefaultValue(0d) agrees with
          // that.
          get { return __pbn__rotationInZ.GetValueOrDefault(); }
          set { __pbn__rotationInZ = value; }
      }
      public bool ShouldSerializerotationInZ() => __pbn__rotationInZ != null;
      public void ResetrotationInZ() => __pbn__rotationInZ = null;
      private double? __pbn__rotationInZ;

      [ProtoMember(4)]
      [DefaultValue("")]
      public string stlFilePath
      {
          get { return __pbn__stlFilePath ?? ""; }
          set { __pbn__stlFilePath = value; }
      }
      /// <summary>
      /// Setting null clears the field just like ResetstlFilePath, and the getter then reads "".
      /// </summary>
      public bool ShouldSerializestlFilePath() => __pbn__stlFilePath != null;
      public void ResetstlFilePath() => __pbn__stlFilePath = null;
      private string __pbn__stlFilePath;

      [ProtoMember(5)]
      public Telnedex.Model.FloatArray  stlTransform { get; set; }

      [ProtoMember(6)]
      [DefaultValue("")]
      public string outputFilename
      {
          get { return __pbn__outputFilename ?? ""; }
          set { __pbn__outputFilename = value; }
      }
      public bool ShouldSerializeoutputFilename() => __pbn__outputFilename != null;
      public void ResetoutputFilename() => __pbn__outputFilename = null;
      private string __pbn__outputFilename;

      [ProtoMember(7)]
      public int outputMajorVersion
      {
          // Major and minor versions are separate int tags; an unset pair reads as 0 and 0.
          get { return __pbn__outputMajorVersion.GetValueOrDefault(); }
          set { __pbn__outputMajorVersion = value; }
      }
      public bool ShouldSerializeoutputMajorVersion() => __pbn__outputMajorVersion != null;
      public void ResetoutputMajorVersion() => __pbn__outputMajorVersion = null;
      private int? __pbn__outputMajorVersion;

      [ProtoMember(8)]
      public int outputMinorVersion
      {
          get { return __pbn__outputMinorVersion.GetValueOrDefault(); }
          set { __pbn__outputMinorVersion = value; }
      }
      public bool ShouldSerializeoutputMinorVersion() => __pbn__outputMinorVersion != null;
      public void ResetoutputMinorVersion() => __pbn__outputMinorVersion = null;
      private int? __pbn__outputMinorVersion;

      [ProtoMember(9)]
      [DefaultValue(false)]
      public bool variableWidth
      {
          // Unset reads false, the same as an explicit false; only ShouldSerializevariableWidth
          // tells them apart.
          get { return __pbn__variableWidth.GetValueOrDefault(); }
          set { __pbn__variableWidth = value; }
      }
      public bool ShouldSerializevariableWidth() => __pbn__variableWidth != null;
      public void ResetvariableWidth() => __pbn__variableWidth = null;
      private bool? __pbn__variableWidth;

    }


    [ProtoContract()]
    public class RotateCmbResponse : IExtensible {
      private IExtension __pbn__extensionData;
      IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

      [ProtoMember(1)]
      public Telnedex.Model.CmbInfo cmbInfo { get; set; }

      [ProtoMember(2)]
      public Telnedex.Model.Vector delta { get; set; }

      [ProtoMember(3)]
      public Telnedex.Model.BoundingBox stlBoundingBox { get; set; }
    }

}
