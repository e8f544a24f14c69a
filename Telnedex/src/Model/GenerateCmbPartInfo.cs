/*
 * Carries part-level slicing settings as a protobuf-net message with twenty-five optional fields,
 * tags 1 to 25. Each field is a public property over a nullable private backing field. The getter
 * substitutes a fixed fallback while that field is null. The matching ShouldSerialize method lets
 * protobuf-net write the field only after it has been assigned, and the Reset method returns it to
 * the unassigned state. An unassigned field is therefore left off the wire and a reader sees the
 * fallback, while an assigned field is written even when its value equals that fallback.
 */
using ProtoBuf;
using System.ComponentModel;

namespace Telnedex.Model
{
    /// <summary>
    /// protobuf-net matches members by the ProtoMember tag numbers, not by property names. Renaming
    /// a property keeps the wire format, but changing or reusing a tag breaks compatibility with
    /// data already written.
    /// </summary>
    [ProtoContract]
    public class GenerateCmbPartInfo : IExtensible
    {
        /// <summary>
        /// Holds fields read from the stream whose tags this class does not declare, so they can be
        /// written back out. It stays null until GetExtensionObject is asked to create it.
        /// </summary>
        private IExtension __pbn__extensionData;

        /// <summary>
        /// String fields use null as the unset marker. Assigning null through the setter has the
        /// same effect as ResetpartInterior, and the getter then returns an empty string, matching
        /// the DefaultValue attribute.
        /// </summary>
        [ProtoMember (1)]
        [DefaultValue("")]
        public string partInterior
        {
            get { return this.__pbn__partInterior ?? ""; }
            set { this.__pbn__partInterior = value; }
        }
        /// <summary>
        /// protobuf-net calls ShouldSerialize followed by the exact property name before writing a
        /// member. Returning false while the string is null keeps an unset value off the wire,
        /// whereas an explicitly assigned empty string is still written.
        /// </summary>
        public bool ShouldSerializepartInterior() { return __pbn__partInterior != null; }
        public void ResetpartInterior() { __pbn__partInterior = null; }
        private string __pbn__partInterior;

        /// <summary>
        /// Flags use bool? so that "never assigned" is distinct from false. Assigning false makes
        /// ShouldSerializedisableAutoMinWall return true, and tag 2 is emitted.
        /// </summary>
        [ProtoMember(2)]
        [DefaultValue(false)]
        public bool disableAutoMinWall
        {
            get { return __pbn__disableAutoMinWall ?? false; }
            set { __pbn__disableAutoMinWall = value; }
        }
        public bool ShouldSerializedisableAutoMinWall() { return __pbn__disableAutoMinWall != null; }
        public void ResetdisableAutoMinWall() { __pbn__disableAutoMinWall = null; }
        private bool? __pbn__disableAutoMinWall;

        [ProtoMember(3)]
        [DefaultValue(false)]
        public bool variableWidth
        {
            get { return __pbn__variableWidth ?? false; }
            set { __pbn__variableWidth = value; }
        }
        public bool ShouldSerializevariableWidth() { return __pbn__variableWidth != null; }
        public void ResetvariableWidth() { __pbn__variableWidth = null; }
        private bool? __pbn__variableWidth;

        /// <summary>
        /// The getter fallback -1.0 equals the DefaultValue attribute, so keep the two in step.
        /// When a field is omitted on the wire, the backing field stays null and readers get the
        /// getter's value. Example: a fresh instance reports -1.0 and writes nothing; after
        /// bodyThickness = -1.0 it still reports -1.0 but writes tag 4.
        /// </summary>
        [ProtoMember(4)]
        [DefaultValue(-1d)]
        public double bodyThickness
        {
            get { return __pbn__bodyThickness ?? -1.0; }
            set { __pbn__bodyThickness = value; }
        }
        public bool ShouldSerializebodyThickness() { return __pbn__bodyThickness != null; }
        public void ResetbodyThickness() { __pbn__bodyThickness = null; }
        private double? __pbn__bodyThickness;

        /// <summary>
        /// An unset value reads as -1000.0, not the -1.0 used by the other double fields here. Code
        /// that tests for the unset value must compare against this number, or call
        /// ShouldSerializerasterAngle instead.
        /// </summary>
        [ProtoMember(5)]
        [DefaultValue(-1000d)]
        public double rasterAngle
        {
            get { return __pbn__rasterAngle ?? -1000.0; }
            set { __pbn__rasterAngle = value; }
        }
        public bool ShouldSerializerasterAngle() { return __pbn__rasterAngle != null; }
        public void ResetrasterAngle() { __pbn__rasterAngle = null; }
        private double? __pbn__rasterAngle;

        [ProtoMember(6)]
        [DefaultValue(-1d)]
        public double infillDensity
        {
            get { return __pbn__infillDensity ?? -1.0; }
            set { __pbn__infillDensity = value; }
        }
        public bool ShouldSerializeinfillDensity() { return __pbn__infillDensity != null; }
        public void ResetinfillDensity() { __pbn__infillDensity = null; }
        private double? __pbn__infillDensity;

        /// <summary>
        /// An unset value reads as 0 here, while doubleHighFillExtruderIndex reads as -1 and the
        /// support class's extruderIndex reads as 1. The fallbacks differ per field and cannot be
        /// swapped.
        /// </summary>
        [ProtoMember(7)]
        [DefaultValue(0)]
        public int extruderIndex
        {
            get { return __pbn__extruderIndex ?? 0; }
            set { __pbn__extruderIndex = value; }
        }
        public bool ShouldSerializeextruderIndex() { return __pbn__extruderIndex != null; }
        public void ResetextruderIndex() { __pbn__extruderIndex = null; }
        private int? __pbn__extruderIndex;

        [ProtoMember(8)]
        [DefaultValue(-1)]
        public int doubleHighFillExtruderIndex
        {
            get { return __pbn__doubleHighFillExtruderIndex ?? -1; }
            set { __pbn__doubleHighFillExtruderIndex = value; }
        }
        public bool ShouldSerializedoubleHighFillExtruderIndex() { return __pbn__doubleHighFillExtruderIndex != null; }
        public void ResetdoubleHighFillExtruderIndex() { __pbn__doubleHighFillExtruderIndex = null; }
        private int? __pbn__doubleHighFillExtruderIndex;

        /// <summary>
        /// Unlike the other flags in this class, this one reads true when unset. A reader only sees
        /// false if the sender explicitly assigned false.
        /// </summary>
        [ProtoMember(9)]
        [DefaultValue(true)]
        public bool doUnifyingContour
        {
            get { return __pbn__doUnifyingContour ?? true; }
            set { __pbn__doUnifyingContour = value; }
        }
        public bool ShouldSerializedoUnifyingContour() { return __pbn__doUnifyingContour != null; }
        public void ResetdoUnifyingContour() { __pbn__doUnifyingContour = null; }
        private bool? __pbn__doUnifyingContour;

        /// <summary>
        /// ShouldSerializezShrink tests for null, not for zero. An explicitly assigned 0.0 is
        /// therefore still serialized, even though it reads the same as an unset value.
        /// </summary>
        [ProtoMember(10)]
        [DefaultValue(0.0)]
        public double zShrink
        {
            get { return __pbn__zShrink ?? 0.0; }
            set { __pbn__zShrink = value; }
        }
        public bool ShouldSerializezShrink() { return __pbn__zShrink != null; }
        public void ResetzShrink() { __pbn__zShrink = null; }
        private double? __pbn__zShrink;

        [ProtoMember(11)]
        [DefaultValue(-1d)]
        public double contourWidth
        {
            get { return __pbn__contourWidth ?? -1.0; }
            set { __pbn__contourWidth = value; }
        }
        public bool ShouldSerializecontourWidth() { return __pbn__contourWidth != null; }
        public void ResetcontourWidth() { __pbn__contourWidth = null; }
        private double? __pbn__contourWidth;

        /// <summary>
        /// "no" is returned for a fresh instance, after ResetcoatReadyMode, and after assigning
        /// null. An explicitly assigned empty string is kept as empty and serialized.
        /// </summary>
        [ProtoMember(12)]
        [DefaultValue("no")]
        public string coatReadyMode
        {
            get { return __pbn__coatReadyMode ?? "no"; }
            set { __pbn__coatReadyMode = value; }
        }
        public bool ShouldSerializecoatReadyMode() { return __pbn__coatReadyMode != null; }
        public void ResetcoatReadyMode() { __pbn__coatReadyMode = null; }
        private string __pbn__coatReadyMode;

        /// <summary>
        /// Like the other string settings, "standard" is only a read-side fallback. Nothing checks
        /// that an assigned string is one of any fixed set of values.
        /// </summary>
        [ProtoMember(13)]
        [DefaultValue("standard")]
        public string seamPlacement
        {
            get { return __pbn__seamPlacement ?? "standard"; }
            set { __pbn__seamPlacement = value; }
        }
        public bool ShouldSerializeseamPlacement() { return __pbn__seamPlacement != null; }
        public void ResetseamPlacement() { __pbn__seamPlacement = null; }
        private string __pbn__seamPlacement;

        [ProtoMember(14)]
        [DefaultValue(false)]
        public bool useRastersInSameDirection
        {
            get { return __pbn__useRastersInSameDirection ?? false; }
            set { __pbn__useRastersInSameDirection = value; }
        }
        public bool ShouldSerializeuseRastersInSameDirection() { return __pbn__useRastersInSameDirection != null; }
        public void ResetuseRastersInSameDirection() { __pbn__useRastersInSameDirection = null; }
        private bool? __pbn__useRastersInSameDirection;

        [ProtoMember(15)]
        [DefaultValue("rasters")]
        public string partFillStyle
        {
            get { return __pbn__partFillStyle ?? "rasters"; }
            set { __pbn__partFillStyle = value; }
        }
        public bool ShouldSerializepartFillStyle() { return __pbn__partFillStyle != null; }
        public void ResetpartFillStyle() { __pbn__partFillStyle = null; }
        private string __pbn__partFillStyle;

        /// <summary>
        /// Integer counts read as -1 when unset. Because the backing field is int?, an explicit -1
        /// is still distinguishable through ShouldSerializemainPartContourDepthCount.
        /// </summary>
        [ProtoMember(16)]
        [DefaultValue(-1)]
        public int mainPartContourDepthCount
        {
            get { return __pbn__mainPartContourDepthCount ?? -1; }
            set { __pbn__mainPartContourDepthCount = value; }
        }
        public bool ShouldSerializemainPartContourDepthCount() { return __pbn__mainPartContourDepthCount != null; }
        public void ResetmainPartContourDepthCount() { __pbn__mainPartContourDepthCount = null; }
        private int? __pbn__mainPartContourDepthCount;

        [ProtoMember(17)]
        [DefaultValue(-1)]
        public int partInteriorDepthCount
        {
            get { return __pbn__partInteriorDepthCount ?? -1; }
            set { __pbn__partInteriorDepthCount = value; }
        }
        public bool ShouldSerializepartInteriorDepthCount() { return __pbn__partInteriorDepthCount != null; }
        public void ResetpartInteriorDepthCount() { __pbn__partInteriorDepthCount = null; }
        private int? __pbn__partInteriorDepthCount;

        [ProtoMember(18)]
        [DefaultValue(false)]
        public bool chainContours
        {
            get { return __pbn__chainContours ?? false; }
            set { __pbn__chainContours = value; }
        }
        public bool ShouldSerializechainContours() { return __pbn__chainContours != null; }
        public void ResetchainContours() { __pbn__chainContours = null; }
        private bool? __pbn__chainContours;

        [ProtoMember(19)]
        [DefaultValue(-1)]
        public int partSparseSolidLayers
        {
            get { return __pbn__partSparseSolidLayers ?? -1; }
            set { __pbn__partSparseSolidLayers = value; }
        }
        public bool ShouldSerializepartSparseSolidLayers() { return __pbn__partSparseSolidLayers != null; }
        public void ResetpartSparseSolidLayers() { __pbn__partSparseSolidLayers = null; }
        private int? __pbn__partSparseSolidLayers;

        [ProtoMember(20)]
        [DefaultValue("normal")]
        public string partExposedStyle
        {
            get { return __pbn__partExposedStyle ?? "normal"; }
            set { __pbn__partExposedStyle = value; }
        }
        public bool ShouldSerializepartExposedStyle() { return __pbn__partExposedStyle != null; }
        public void ResetpartExposedStyle() { __pbn__partExposedStyle = null; }
        private string __pbn__partExposedStyle;

        /// <summary>
        /// These four visible-surface fields and mainPartRasterWidth are doubles that all fall back
        /// to -1.0, each stored independently under its own tag.
        /// </summary>
        [ProtoMember(21)]
        [DefaultValue(-1d)]
        public double mainPartVisibleSurfaceRasters
        {
            get { return __pbn__mainPartVisibleSurfaceRasters ?? -1.0; }
            set { __pbn__mainPartVisibleSurfaceRasters = value; }
        }
        public bool ShouldSerializemainPartVisibleSurfaceRasters() { return __pbn__mainPartVisibleSurfaceRasters != null; }
        public void ResetmainPartVisibleSurfaceRasters() { __pbn__mainPartVisibleSurfaceRasters = null; }
        private double? __pbn__mainPartVisibleSurfaceRasters;

        [ProtoMember(22)]
        [DefaultValue(-1d)]
        public double mainPartVisibleSurfaceRasterAirGap
        {
            get { return __pbn__mainPartVisibleSurfaceRasterAirGap ?? -1.0; }
            set { __pbn__mainPartVisibleSurfaceRasterAirGap = value; }
        }
        public bool ShouldSerializemainPartVisibleSurfaceRasterAirGap() { return __pbn__mainPartVisibleSurfaceRasterAirGap != null; }
        public void ResetmainPartVisibleSurfaceRasterAirGap() { __pbn__mainPartVisibleSurfaceRasterAirGap = null; }
        private double? __pbn__mainPartVisibleSurfaceRasterAirGap;

        [ProtoMember(23)]
        [DefaultValue(-1d)]
        public double mainPartVisibleSurfaceInternalRasters
        {
            get { return __pbn__mainPartVisibleSurfaceInternalRasters ?? -1.0; }
            set { __pbn__mainPartVisibleSurfaceInternalRasters = value; }
        }
        public bool ShouldSerializemainPartVisibleSurfaceInternalRasters() { return __pbn__mainPartVisibleSurfaceInternalRasters != null; }
        public void ResetmainPartVisibleSurfaceInternalRasters() { __pbn__mainPartVisibleSurfaceInternalRasters = null; }
        private double? __pbn__mainPartVisibleSurfaceInternalRasters;

        [ProtoMember(24)]
        [DefaultValue(-1d)]
        public double mainPartVisibleSurfIntRasterAirGap
        {
            get { return __pbn__mainPartVisibleSurfIntRasterAirGap ?? -1.0; }
            set { __pbn__mainPartVisibleSurfIntRasterAirGap = value; }
        }
        public bool ShouldSerializemainPartVisibleSurfIntRasterAirGap() { return __pbn__mainPartVisibleSurfIntRasterAirGap != null; }
        public void ResetmainPartVisibleSurfIntRasterAirGap() { __pbn__mainPartVisibleSurfIntRasterAirGap = null; }
        private double? __pbn__mainPartVisibleSurfIntRasterAirGap;

        [ProtoMember(25)]
        [DefaultValue(-1d)]
        public double mainPartRasterWidth
        {
            get { return __pbn__mainPartRasterWidth ?? -1.0; }
            set { __pbn__mainPartRasterWidth = value; }
        }
        public bool ShouldSerializemainPartRasterWidth() { return __pbn__mainPartRasterWidth != null; }
        public void ResetmainPartRasterWidth() { __pbn__mainPartRasterWidth = null; }
        private double? __pbn__mainPartRasterWidth;

        /// <summary>
        /// Explicit IExtensible implementation used by protobuf-net. With createIfMissing false it
        /// returns the stored extension, or null if there is none. With createIfMissing true it
        /// allocates the extension into __pbn__extensionData by reference, so later calls reuse the
        /// same object.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);
    }
}
