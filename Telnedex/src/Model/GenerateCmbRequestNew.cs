/*
 * Defines two protobuf-net message contracts: a request for generating output from a model file
 * and the tray settings message it carries in field 6. Each scalar field sits on a nullable
 * backing field so that "never set" can be told apart from "set to the default value". The getter
 * returns a fallback when the field is unset, ShouldSerializeX tells protobuf-net whether to write
 * it, and ResetX returns it to the unset state. Fields on the wire that match no member are kept
 * as extension data, so they survive a decode and re-encode.
 */
using System.ComponentModel;
using System.Collections.Generic;
using ProtoBuf;

namespace Telnedex.Model
{
    [ProtoContract]
    public class GenerateCmbRequestNew : IExtensible
    {
        /// <summary>
        /// Holds any decoded fields whose numbers match no ProtoMember here, so re-encoding this
        /// object writes them back instead of dropping them.
        /// </summary>
        private IExtension __pbn__extensionData;
        /// <summary>
        /// protobuf-net calls this to reach the extension store, which is created on first need
        /// only when createIfMissing is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// The number in ProtoMember is the field's identity on the wire; renumbering a member
        /// makes data already encoded decode into the wrong field or be ignored.
        /// </summary>
        [ProtoMember(1), DefaultValue("")]
        public string stlFilePath
        {
            // An unset path reads as an empty string, so callers never get null here even though
            // nothing was received or assigned.
            get { return __pbn__stlFilePath ?? ""; }
            set { __pbn__stlFilePath = value; }
        }
        /// <summary>
        /// protobuf-net writes the field only when this returns true. Assigning "" still counts as
        /// set and is written; only the unset state is skipped.
        /// </summary>
        public bool ShouldSerializestlFilePath() => __pbn__stlFilePath != null;
        /// <summary>
        /// Clears the value back to unset, so the getter falls back to "" and the field is left out
        /// of the next encode.
        /// </summary>
        public void ResetstlFilePath() => __pbn__stlFilePath = null;
        private string __pbn__stlFilePath;

        [ProtoMember(2), DefaultValue("")]
        public string outputFilename
        {
            get { return __pbn__outputFilename ?? ""; }
            set { __pbn__outputFilename = value; }
        }
        public bool ShouldSerializeoutputFilename() => __pbn__outputFilename != null;
        public void ResetoutputFilename() => __pbn__outputFilename = null;
        private string __pbn__outputFilename;

        [ProtoMember(3), DefaultValue(PrinterType.bst1230)]
        public PrinterType printerType
        {
            // When unset, GetValueOrDefault yields default(PrinterType), the enum's zero value,
            // and ShouldSerializeprinterType keeps the field from being written.
            get { return __pbn__printerType.GetValueOrDefault(); }
            set { __pbn__printerType = value; }
        }
        public bool ShouldSerializeprinterType() => __pbn__printerType.HasValue;
        public void ResetprinterType() => __pbn__printerType = null;
        private PrinterType? __pbn__printerType;

        [ProtoMember(4), DefaultValue("")]
        public string sessionID
        {
            get { return __pbn__sessionID ?? ""; }
            set { __pbn__sessionID = value; }
        }
        public bool ShouldSerializesessionID() => __pbn__sessionID != null;
        public void ResetsessionID() => __pbn__sessionID = null;
        private string __pbn__sessionID;
        
        /// <summary>
        /// Sub-message fields have no backing field or fallback. A null value is simply not
        /// written, and after decoding they stay null if the sender omitted them, so readers must
        /// check for null.
        /// </summary>
        [ProtoMember(5)]
        public DataUrl imageData { get; set; }

        [ProtoMember(6)]
        public GenerateCmbTrayInfo trayInfo { get; set; }

        [ProtoMember(7)]
        public GenerateCmbPartInfo partInfo { get; set; }

        [ProtoMember(8)]
        public GenerateCmbSupportInfo supportInfo { get; set; }

        /// <summary>
        /// The list is get-only and starts empty, so it is never null. Decoding appends one entry
        /// per repeated field 9 occurrence, and an empty list writes nothing.
        /// </summary>
        [ProtoMember(9)]
        public List<StabilizerInfo> wallStabilizerInfo { get; } = new List<StabilizerInfo>();

        [ProtoMember(10)]
        public GenerateCmbSinteringFixtureInfo sinteringFixtureInfo { get; set; }

        /// <summary>
        /// Repeated field 11 follows the same append-on-decode rule as the stabilizer list above.
        /// </summary>
        [ProtoMember(11)]
        public List<AnchorPinInfo> anchorPinList { get; } = new List<AnchorPinInfo>();

        [ProtoMember(12), DefaultValue(ProcessingStageType.TOOLPATH)]
        public ProcessingStageType initialProcessingStage
        {
            // Unlike the other scalars, an unset stage reads as TOOLPATH rather than the enum's
            // zero value. Assigning TOOLPATH explicitly still writes field 12, because
            // ShouldSerialize checks HasValue, not the value.
            get { return __pbn__initialProcessingStage ?? ProcessingStageType.TOOLPATH; }
            set { __pbn__initialProcessingStage = value; }
        }
        public bool ShouldSerializeinitialProcessingStage() => __pbn__initialProcessingStage.HasValue;
        public void ResetinitialProcessingStage() => __pbn__initialProcessingStage = null;
        private ProcessingStageType? __pbn__initialProcessingStage;

        [ProtoMember(13), DefaultValue("")]
        public string previousProcessingId
        {
            // Reads as "" when unset. An explicitly assigned empty id is still written as field
            // 13.
            get { return __pbn__previousProcessingId ?? ""; }
            set { __pbn__previousProcessingId = value; }
        }
        public bool ShouldSerializepreviousProcessingId() => __pbn__previousProcessingId != null;
        public void ResetpreviousProcessingId() => __pbn__previousProcessingId = null;
        private string __pbn__previousProcessingId;
    }

    /// <summary>
    /// Nested settings message, carried by GenerateCmbRequestNew.trayInfo in field 6, that follows
    /// the same unset, fallback and ShouldSerialize pattern.
    /// </summary>
    [ProtoContract]
    public class GenerateCmbTrayInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public double sliceHeight
        {
            // An unset slice height reads as 0.0 and is not written. Setting sliceHeight = 0.0
            // makes HasValue true, so 0.0 is then encoded explicitly.
            get { return __pbn__sliceHeight.GetValueOrDefault(); }
            set { __pbn__sliceHeight = value; }
        }
        public bool ShouldSerializesliceHeight() => __pbn__sliceHeight.HasValue;
        public void ResetsliceHeight() => __pbn__sliceHeight = null;
        private double? __pbn__sliceHeight;
        
        [ProtoMember(2), DefaultValue("")]
        public string modelMaterialType
        {
            get { return __pbn__modelMaterialType ?? ""; }
            set { __pbn__modelMaterialType = value; }
        }
        public bool ShouldSerializemodelMaterialType() => __pbn__modelMaterialType != null;
        public void ResetmodelMaterialType() => __pbn__modelMaterialType = null;
        private string __pbn__modelMaterialType;

        [ProtoMember(3), DefaultValue("")]
        public string supportMaterialType
        {
            get { return __pbn__supportMaterialType ?? ""; }
            set { __pbn__supportMaterialType = value; }
        }
        public bool ShouldSerializesupportMaterialType() => __pbn__supportMaterialType != null;
        public void ResetsupportMaterialType() => __pbn__supportMaterialType = null;
        private string __pbn__supportMaterialType;

        [ProtoMember(4), DefaultValue("")]
        public string modelTip
        {
            get { return __pbn__modelTip ?? ""; }
            set { __pbn__modelTip = value; }
        }
        public bool ShouldSerializemodelTip() => __pbn__modelTip != null;
        public void ResetmodelTip() => __pbn__modelTip = null;
        private string __pbn__modelTip;

        [ProtoMember(5), DefaultValue("")]        
        public string supportTip
        {
            get { return __pbn__supportTip ?? ""; }
            set { __pbn__supportTip = value; }
        }
        public bool ShouldSerializesupportTip() => __pbn__supportTip != null;
        public void ResetsupportTip() => __pbn__supportTip = null;
        private string __pbn__supportTip;

        /// <summary>
        /// Vector sub-message; null when not supplied and then left out of the encoding.
        /// </summary>
        [ProtoMember(6)]
        public Vector supportGrowthLimit { get; set; }

        [ProtoMember(7), DefaultValue("")]
        public string purgePartHeight
        {
            get { return __pbn__purgePartHeight ?? ""; }
            set { __pbn__purgePartHeight = value; }
        }
        public bool ShouldSerializepurgePartHeight() => __pbn__purgePartHeight != null;
        public void ResetpurgePartHeight() => __pbn__purgePartHeight = null;
        private string __pbn__purgePartHeight;

        [ProtoMember(8), DefaultValue("")] 
        public string partBuildStyle
        {
            get { return __pbn__partBuildStyle ?? ""; }
            set { __pbn__partBuildStyle = value; }
        }
        public bool ShouldSerializepartBuildStyle() => __pbn__partBuildStyle != null;
        public void ResetpartBuildStyle() => __pbn__partBuildStyle = null;
        private string __pbn__partBuildStyle;

        [ProtoMember(9), DefaultValue("")]
        public string buildMode
        {
            get { return __pbn__buildMode ?? ""; }
            set { __pbn__buildMode = value; }
        }
        public bool ShouldSerializebuildMode() => __pbn__buildMode != null;
        public void ResetbuildMode() => __pbn__buildMode = null;
        private string __pbn__buildMode;

        [ProtoMember(10), DefaultValue("")]
        public string firstLayerMaterial
        {
            get { return __pbn__firstLayerMaterial ?? ""; }
            set { __pbn__firstLayerMaterial = value; }
        }
        public bool ShouldSerializefirstLayerMaterial() => __pbn__firstLayerMaterial != null;
        public void ResetfirstLayerMaterial() => __pbn__firstLayerMaterial = null;
        private string __pbn__firstLayerMaterial;

        [ProtoMember(11), DefaultValue("constant")]
        public string adaptiveSliceOption
        {
            // Falls back to "constant" rather than "" when unset. Assigning "constant" explicitly
            // still writes field 11.
            get { return __pbn__adaptiveSliceOption ?? "constant"; }
            set { __pbn__adaptiveSliceOption = value; }
        }
        public bool ShouldSerializeadaptiveSliceOption() => __pbn__adaptiveSliceOption != null;
        public void ResetadaptiveSliceOption() => __pbn__adaptiveSliceOption = null;
        private string __pbn__adaptiveSliceOption;

        [ProtoMember(12)]
        public double stlSinterShrinkXPercent
        {
            // The X, Y and Z shrink percentages in fields 12 to 14 are independent. Setting only X
            // leaves Y and Z reading 0.0 and unwritten.
            get { return __pbn__stlSinterShrinkXPercent.GetValueOrDefault(); }
            set { __pbn__stlSinterShrinkXPercent = value; }
        }
        public bool ShouldSerializestlSinterShrinkXPercent() => __pbn__stlSinterShrinkXPercent.HasValue;
        public void ResetstlSinterShrinkXPercent() => __pbn__stlSinterShrinkXPercent = null;
        private double? __pbn__stlSinterShrinkXPercent;

        [ProtoMember(13)]
        public double stlSinterShrinkYPercent
        {
            get { return __pbn__stlSinterShrinkYPercent.GetValueOrDefault(); }
            set { __pbn__stlSinterShrinkYPercent = value; }
        }
        public bool ShouldSerializestlSinterShrinkYPercent() => __pbn__stlSinterShrinkYPercent.HasValue;
        public void ResetstlSinterShrinkYPercent() => __pbn__stlSinterShrinkYPercent = null;
        private double? __pbn__stlSinterShrinkYPercent;

        [ProtoMember(14)]
        public double stlSinterShrinkZPercent
        {
            get { return __pbn__stlSinterShrinkZPercent.GetValueOrDefault(); }
            set { __pbn__stlSinterShrinkZPercent = value; }
        }
        public bool ShouldSerializestlSinterShrinkZPercent() => __pbn__stlSinterShrinkZPercent.HasValue;
        public void ResetstlSinterShrinkZPercent() => __pbn__stlSinterShrinkZPercent = null;
        private double? __pbn__stlSinterShrinkZPercent;

        /// <summary>
        /// Get-only repeated field 15. Decoding adds one ExtruderInfo per occurrence to the
        /// existing list, and the list is never replaced.
        /// </summary>
        [ProtoMember(15)]
        public List<ExtruderInfo> additionalExtruderInfo { get; } = new List<ExtruderInfo>();

        [ProtoMember(16)]
        [DefaultValue("")]
        public string modelColor
        {
            // Reads as "" when unset, like the other string fields.
            get { return __pbn__modelColor ?? ""; }
            set { __pbn__modelColor = value; }
        }
        public bool ShouldSerializemodelColor() => __pbn__modelColor != null;
        public void ResetmodelColor() => __pbn__modelColor = null;
        private string __pbn__modelColor;

        [ProtoMember(17)]
        [DefaultValue((double)0.0)]
        public double ovenTempOffset
        {
            // An unset offset reads as 0.0 and is omitted. An explicit 0.0 is written because
            // presence is tracked separately from the value.
            get { return __pbn__ovenTempOffset.GetValueOrDefault(); }
            set { __pbn__ovenTempOffset = value; }
        }
        public bool ShouldSerializeovenTempOffset() => __pbn__ovenTempOffset.HasValue;
        public void ResetovenTempOffset() => __pbn__ovenTempOffset = null;
        private double? __pbn__ovenTempOffset;

        [ProtoMember(18)]
        [DefaultValue(0.0)]
        public double modelTempOffset
        {
            // Same presence rule as ovenTempOffset: assigning 0.0 marks the field as set, and
            // ResetmodelTempOffset is the only way back to unset.
            get { return __pbn__modelTempOffset.GetValueOrDefault(); }
            set { __pbn__modelTempOffset = value; }
        }
        public bool ShouldSerializemodelTempOffset() => __pbn__modelTempOffset.HasValue;
        public void ResetmodelTempOffset() => __pbn__modelTempOffset = null;
        private double? __pbn__modelTempOffset;

        [ProtoMember(19)]
        [DefaultValue(0.0)]
        public double supportTempOffset
        {
            // Follows the same presence rule as the other temperature offsets for field 19.
            get { return __pbn__supportTempOffset.GetValueOrDefault(); }
            set { __pbn__supportTempOffset = value; }
        }
        public bool ShouldSerializesupportTempOffset() => __pbn__supportTempOffset.HasValue;
        public void ResetsupportTempOffset() => __pbn__supportTempOffset = null;
        private double? __pbn__supportTempOffset;

        [ProtoMember(20)]
        [DefaultValue(-1)]
        public int modelMaterialId
        {
            // Unset reads as -1, not 0. For example, a decoded message without field 20 gives
            // modelMaterialId == -1, while one carrying 0 gives 0.
            get { return __pbn__modelMaterialId ?? -1; }
            set { __pbn__modelMaterialId = value; }
        }
        public bool ShouldSerializemodelMaterialId() => __pbn__modelMaterialId.HasValue;
        public void ResetmodelMaterialId() => __pbn__modelMaterialId = null;
        private int? __pbn__modelMaterialId;

        [ProtoMember(21)]
        [DefaultValue(-1)]
        public int supportMaterialId
        {
            // Same -1 fallback as modelMaterialId. Assigning -1 explicitly sets HasValue, so -1 is
            // then written as field 21.
            get { return __pbn__supportMaterialId ?? -1; }
            set { __pbn__supportMaterialId = value; }
        }
        public bool ShouldSerializesupportMaterialId() => __pbn__supportMaterialId.HasValue;
        public void ResetsupportMaterialId() => __pbn__supportMaterialId = null;
        private int? __pbn__supportMaterialId;

        [ProtoMember(22)]
        [DefaultValue(false)]
        public bool cmbConfidentialFlag
        {
            // An unset flag reads as false and is not written. Assigning false explicitly makes
            // field 22 appear on the wire with value false.
            get { return __pbn__cmbConfidentialFlag.GetValueOrDefault(); }
            set { __pbn__cmbConfidentialFlag = value; }
        }
        public bool ShouldSerializecmbConfidentialFlag() => __pbn__cmbConfidentialFlag.HasValue;
        public void ResetcmbConfidentialFlag() => __pbn__cmbConfidentialFlag = null;
        private bool? __pbn__cmbConfidentialFlag;

        [ProtoMember(23), DefaultValue("")]
        public string defBeadModeSequence
        {
            // Unset reads as "". Only a non-null value, including "", is written as field 23.
            get { return __pbn__defBeadModeSequence ?? ""; }
            set { __pbn__defBeadModeSequence = value; }
        }
        public bool ShouldSerializedefBeadModeSequence() => __pbn__defBeadModeSequence != null;
        public void ResetdefBeadModeSequence() => __pbn__defBeadModeSequence = null;
        private string __pbn__defBeadModeSequence;
    }
}
