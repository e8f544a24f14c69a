/*
 * Carries support-generation settings as a protobuf-net message with twelve optional fields, tags
 * 1 to 12. It uses the same pattern as the part settings: a nullable backing field per property, a
 * getter fallback while unset, a ShouldSerialize method that limits output to assigned fields, and
 * a Reset method that clears them. An extension object keeps undeclared fields that arrive on the
 * wire.
 */
using ProtoBuf;
using System.ComponentModel;

namespace Telnedex.Model
{
    [ProtoContract]
    public class GenerateCmbSupportInfo : IExtensible
    {
        private IExtension __pbn__extensionData;

        /// <summary>
        /// Assigning null has the same effect as ResetsupportType, and the getter then returns an
        /// empty string.
        /// </summary>
        [ProtoMember (1)]
        [DefaultValue("")]
        public string supportType
        {
            get { return __pbn__supportType ?? ""; }
            set { __pbn__supportType = value; }
        }
        public bool ShouldSerializesupportType() { return __pbn__supportType != null; }
        public void ResetsupportType() { __pbn__supportType = null; }
        private string __pbn__supportType;

        /// <summary>
        /// When unset this reads false. Assigning false explicitly still causes tag 2 to be
        /// written, because ShouldSerializemodelMaterialForSupports only checks for null.
        /// </summary>
        [ProtoMember(2)]
        [DefaultValue(false)]
        public bool modelMaterialForSupports
        {
            get { return this.__pbn__modelMaterialForSupports ?? false; }
            set { this.__pbn__modelMaterialForSupports = value; }
        }
        public bool ShouldSerializemodelMaterialForSupports() { return __pbn__modelMaterialForSupports != null; }
        public void ResetmodelMaterialForSupports() { __pbn__modelMaterialForSupports = null; }
        private bool? __pbn__modelMaterialForSupports;

        [ProtoMember(3)]
        [DefaultValue(false)]
        public bool basicSparseFillFlag
        {
            get { return this.__pbn__basicSparseFillFlag ?? false; }
            set { __pbn__basicSparseFillFlag = value; }
        }
        public bool ShouldSerializebasicSparseFillFlag() { return __pbn__basicSparseFillFlag != null; }
        public void ResetbasicSparseFillFlag() { __pbn__basicSparseFillFlag = null; }
        private bool? __pbn__basicSparseFillFlag;

        [ProtoMember(4)]
        [DefaultValue(-1d)]
        public double selfSupportAngle
        {
            get { return __pbn__selfSupportAngle ?? -1.0; }
            set { __pbn__selfSupportAngle = value; }
        }
        public bool ShouldSerializeselfSupportAngle() { return __pbn__selfSupportAngle != null; }
        public void ResetselfSupportAngle() { __pbn__selfSupportAngle = null; }
        private double? __pbn__selfSupportAngle;

        /// <summary>
        /// "smallgrow" and "supportsAndBase" are read-side fallbacks for unset strings. An explicit
        /// empty string is stored and serialized as empty.
        /// </summary>
        [ProtoMember(5)]
        [DefaultValue("smallgrow")]
        public string growSupports
        {
            get { return __pbn__growSupports ?? "smallgrow"; }
            set { __pbn__growSupports = value; }
        }
        public bool ShouldSerializegrowSupports() { return __pbn__growSupports != null; }
        public void ResetgrowSupports() { __pbn__growSupports = null; }
        private string __pbn__growSupports;

        [ProtoMember(6)]
        [DefaultValue("supportsAndBase")]
        public string supportBaseMode
        {
            get { return __pbn__supportBaseMode ?? "supportsAndBase"; }
            set { __pbn__supportBaseMode = value; }
        }
        public bool ShouldSerializesupportBaseMode() { return __pbn__supportBaseMode != null; }
        public void ResetsupportBaseMode() { __pbn__supportBaseMode = null; }
        private string __pbn__supportBaseMode;

        /// <summary>
        /// An unset value reads as 1, unlike the part settings' extruderIndex, which reads as 0.
        /// The two related extruder indices below read as -1 when unset.
        /// </summary>
        [ProtoMember(7)]
        [DefaultValue(1)]
        public int extruderIndex
        {
            get { return __pbn__extruderIndex ?? 1; }
            set { __pbn__extruderIndex = value; }
        }
        public bool ShouldSerializeextruderIndex() { return __pbn__extruderIndex != null; }
        public void ResetextruderIndex() { __pbn__extruderIndex = null; }
        private int? __pbn__extruderIndex;

        [ProtoMember(8)]
        [DefaultValue(-1)]
        public int modelMaterialForSupportsExtruderIndex
        {
            get { return __pbn__modelMaterialForSupportsExtruderIndex ?? -1; }
            set { __pbn__modelMaterialForSupportsExtruderIndex = value; }
        }
        public bool ShouldSerializemodelMaterialForSupportsExtruderIndex() { return __pbn__modelMaterialForSupportsExtruderIndex != null; }
        public void ResetmodelMaterialForSupportsExtruderIndex() { __pbn__modelMaterialForSupportsExtruderIndex = null; }
        private int? __pbn__modelMaterialForSupportsExtruderIndex;

        [ProtoMember(9)]
        [DefaultValue(-1)]
        public int anchorsExtruderIndex
        {
            get { return __pbn__anchorsExtruderIndex ?? -1; }
            set { __pbn__anchorsExtruderIndex = value; }
        }
        public bool ShouldSerializeanchorsExtruderIndex() { return __pbn__anchorsExtruderIndex != null; }
        public void ResetanchorsExtruderIndex() { __pbn__anchorsExtruderIndex = null; }
        private int? __pbn__anchorsExtruderIndex;

        /// <summary>
        /// Unlike the surrounding members, this property name starts with a capital letter.
        /// ShouldSerializeSupportPerfType and ResetSupportPerfType must keep that exact spelling,
        /// because protobuf-net binds them by name.
        /// </summary>
        [ProtoMember(10)]
        [DefaultValue("none")]
        public string SupportPerfType
        {
            get { return __pbn__SupportPerfType ?? "none"; }
            set { __pbn__SupportPerfType = value; }
        }
        public bool ShouldSerializeSupportPerfType() { return __pbn__SupportPerfType != null; }
        public void ResetSupportPerfType() { __pbn__SupportPerfType = null; }
        private string __pbn__SupportPerfType;

        /// <summary>
        /// An unset value reads as -1, and an unset perforationHeight reads as -1.0. An explicitly
        /// assigned -1 is still written.
        /// </summary>
        [ProtoMember(11)]
        [DefaultValue(-1)]
        public int perforateNumLayers
        {
            get { return this.__pbn__perforateNumLayers ?? -1; }
            set { this.__pbn__perforateNumLayers = value; }
        }
        public bool ShouldSerializeperforateNumLayers() { return __pbn__perforateNumLayers != null; }
        public void ResetperforateNumLayers() { __pbn__perforateNumLayers = null; }
        private int? __pbn__perforateNumLayers;

        [ProtoMember(12)]
        [DefaultValue(-1d)]
        public double perforationHeight
        {
            get { return __pbn__perforationHeight ?? -1.0; }
            set { __pbn__perforationHeight = value; }
        }
        public bool ShouldSerializeperforationHeight() { return __pbn__perforationHeight != null; }
        public void ResetperforationHeight() { __pbn__perforationHeight = null; }
        private double? __pbn__perforationHeight;

        /// <summary>
        /// Explicit IExtensible implementation that lazily creates the extension store when asked,
        /// and otherwise returns whatever store already exists.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);
    }
}
