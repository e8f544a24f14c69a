/* This file is generated - do not manually modify */

using System;
using Peldenor.Types;
using Peldenor.Types.Parameter;

namespace Peldenor.Shared.Mapping
{
    /// <summary>
    /// Registry of slicing parameters. Each public readonly ParameterDef field here is filled
    /// exactly once by the protected constructor through Create, which this class calls but does
    /// not declare, so it comes from ParameterRegistry or its bases. The generic argument of each
    /// field (int, double, bool or string) has to agree with the conversion passed to Create for
    /// it. Point, array and mode values are all held in string-typed fields. The shared instance is
    /// the static Slice field at the end, and the protected constructor also lets a subclass build
    /// its own instance.
    /// </summary>
    public class SliceDefinitions : ParameterRegistry
    {
        //@@ Parameter definitions

        #region CMaxExtruders
        public readonly ParameterDef<int> CMaxExtruders;
        #endregion

        #region STLvtxPrecision
        /// <summary>
        /// Int-converted, Technician-editable value. Like CMaxExtruders just above, its Create call
        /// passes no category and no label.
        /// </summary>
        public readonly ParameterDef<int> STLvtxPrecision;
        #endregion

        #region adaptiveSliceHeights
        /// <summary>
        /// String-typed value. Its Create call supplies only key, conversion, group and
        /// editability, so any structure in the text is not expressed by the field type.
        /// </summary>
        public readonly ParameterDef<string> AdaptiveSliceHeights;
        #endregion

        #region allModelBuild
        /// <summary>
        /// Boolean setting registered with an empty category and a label, unlike the "ext" category
        /// used by the "alt:" entries that follow.
        /// </summary>
        public readonly ParameterDef<bool> AllModelBuild;
        #endregion

        #region alt:base:CRAirGap
        /// <summary>
        /// First of the "alt:" keys. The field name drops the colons and capitalises each segment,
        /// so "alt:base:CRAirGap" becomes AltBaseCRAirGap. The double value goes through the Length
        /// conversion with category "ext".
        /// </summary>
        public readonly ParameterDef<double> AltBaseCRAirGap;
        #endregion

        #region alt:base:perimeterWidth
        /// <summary>
        /// Length-converted double under "alt:base:", with the same Technician editability and
        /// "ext" category as its neighbours.
        /// </summary>
        public readonly ParameterDef<double> AltBasePerimeterWidth;
        #endregion

        #region alt:base:rasterAir
        /// <summary>
        /// Length-converted air gap for base rasters. The "main:" keys have a separate
        /// "main:part:rasterAir" entry, not a base one.
        /// </summary>
        public readonly ParameterDef<double> AltBaseRasterAir;
        #endregion

        #region alt:base:sparseAir
        /// <summary>
        /// Length-converted air gap for sparse base rasters, category "ext".
        /// </summary>
        public readonly ParameterDef<double> AltBaseSparseAir;
        #endregion

        #region alt:base:sparsePerimeterWidth
        /// <summary>
        /// Length-converted contour width for the sparse base. The double value type matches the
        /// Length conversion used for it.
        /// </summary>
        public readonly ParameterDef<double> AltBaseSparsePerimeterWidth;
        #endregion

        #region alt:base:sparseRasterWidth
        /// <summary>
        /// Length-converted double keyed "alt:base:sparseRasterWidth". This key is distinct from
        /// "alt:support:sparseRasterWidth", which is held by AltSupportSparseRasterWidth.
        /// </summary>
        public readonly ParameterDef<double> AltBaseSparseRasterWidth;
        #endregion

        #region alt:base:sparseWidth
        /// <summary>
        /// Length-converted double keyed "alt:base:sparseWidth", a separate key from
        /// AltBaseSparseRasterWidth just above.
        /// </summary>
        public readonly ParameterDef<double> AltBaseSparseWidth;
        #endregion

        #region alt:base:topAir
        /// <summary>
        /// Length-converted air gap for top base rasters, paired by key prefix with
        /// AltBaseTopWidth.
        /// </summary>
        public readonly ParameterDef<double> AltBaseTopAir;
        #endregion

        #region alt:base:topWidth
        /// <summary>
        /// Length-converted width for top base rasters, category "ext".
        /// </summary>
        public readonly ParameterDef<double> AltBaseTopWidth;
        #endregion

        #region alt:base:width
        /// <summary>
        /// Last "alt:base:" key. The "main:" set declares no "main:base:" keys at all, only flat
        /// ones such as "main:baseLevels", so these base widths have no main twin.
        /// </summary>
        public readonly ParameterDef<double> AltBaseWidth;
        #endregion

        #region alt:baseBottomMatl
        /// <summary>
        /// String field registered with the Mode conversion. Every Mode-converted setting in this
        /// class is declared as ParameterDef&lt;string&gt;.
        /// </summary>
        public readonly ParameterDef<string> AltBaseBottomMatl;
        #endregion

        #region alt:baseFastMatl
        /// <summary>
        /// Mode-converted string like AltBaseBottomMatl. Its "main:" twin is MainBaseFastMatl.
        /// </summary>
        public readonly ParameterDef<string> AltBaseFastMatl;
        #endregion

        #region alt:baseLevels
        /// <summary>
        /// Int-converted count registered with Service editability rather than Technician, as
        /// MainBaseLevels is.
        /// </summary>
        public readonly ParameterDef<int> AltBaseLevels;
        #endregion

        #region alt:baseOversize
        /// <summary>
        /// Length-converted double, also Service-editable, matching MainBaseOversize.
        /// </summary>
        public readonly ParameterDef<double> AltBaseOversize;
        #endregion

        #region alt:fineBasePerimeterWidth
        /// <summary>
        /// Length-converted double keyed "alt:fineBasePerimeterWidth", which sits outside the
        /// "alt:base:" key group.
        /// </summary>
        public readonly ParameterDef<double> AltFineBasePerimeterWidth;
        #endregion

        #region alt:firstLayer:width
        /// <summary>
        /// Length-converted width for the first layer, paired with AltFirstLayerZ and mirrored by
        /// MainFirstLayerWidth.
        /// </summary>
        public readonly ParameterDef<double> AltFirstLayerWidth;
        #endregion

        #region alt:firstLayer:z
        /// <summary>
        /// Z value stored as a double through the Length conversion, not Real.
        /// </summary>
        public readonly ParameterDef<double> AltFirstLayerZ;
        #endregion

        #region alt:flow:maxAspect
        /// <summary>
        /// Aspect ratio registered with the Real conversion, unlike the width entries of this
        /// "alt:flow:" group, which use Length.
        /// </summary>
        public readonly ParameterDef<double> AltFlowMaxAspect;
        #endregion

        #region alt:flow:maxBeadArea
        /// <summary>
        /// Bead area registered with the Area conversion. The value type is still double.
        /// </summary>
        public readonly ParameterDef<double> AltFlowMaxBeadArea;
        #endregion

        #region alt:flow:maxVarAspect
        /// <summary>
        /// Real-converted upper ratio for variable-width toolpaths. Its lower bound is
        /// AltFlowMinVarAspect.
        /// </summary>
        public readonly ParameterDef<double> AltFlowMaxVarAspect;
        #endregion

        #region alt:flow:maxVarBeadArea
        /// <summary>
        /// Area-converted upper bead area for variable-width toolpaths. Its lower bound is
        /// AltFlowMinVarBeadArea.
        /// </summary>
        public readonly ParameterDef<double> AltFlowMaxVarBeadArea;
        #endregion

        #region alt:flow:maxVarWidth
        /// <summary>
        /// Length-converted upper width for variable-width toolpaths. Its lower bound is
        /// AltFlowMinVarWidth.
        /// </summary>
        public readonly ParameterDef<double> AltFlowMaxVarWidth;
        #endregion

        #region alt:flow:maxWidth
        /// <summary>
        /// Length-converted upper width for fixed-width toolpaths. Its lower bound is
        /// AltFlowMinWidth.
        /// </summary>
        public readonly ParameterDef<double> AltFlowMaxWidth;
        #endregion

        #region alt:flow:minAspect
        /// <summary>
        /// Real-converted lower aspect ratio, forming a pair with AltFlowMaxAspect.
        /// </summary>
        public readonly ParameterDef<double> AltFlowMinAspect;
        #endregion

        #region alt:flow:minBeadArea
        /// <summary>
        /// Area-converted lower bead area, forming a pair with AltFlowMaxBeadArea.
        /// </summary>
        public readonly ParameterDef<double> AltFlowMinBeadArea;
        #endregion

        #region alt:flow:minVarAspect
        /// <summary>
        /// Real-converted lower aspect ratio for the variable-width case.
        /// </summary>
        public readonly ParameterDef<double> AltFlowMinVarAspect;
        #endregion

        #region alt:flow:minVarBeadArea
        /// <summary>
        /// Area-converted lower bead area for the variable-width case.
        /// </summary>
        public readonly ParameterDef<double> AltFlowMinVarBeadArea;
        #endregion

        #region alt:flow:minVarWidth
        /// <summary>
        /// Length-converted lower variable width. The Start and End keys below are separate
        /// settings, each with its own Length conversion.
        /// </summary>
        public readonly ParameterDef<double> AltFlowMinVarWidth;
        #endregion

        #region alt:flow:minVarWidthEnd
        /// <summary>
        /// Length-converted double keyed "alt:flow:minVarWidthEnd".
        /// </summary>
        public readonly ParameterDef<double> AltFlowMinVarWidthEnd;
        #endregion

        #region alt:flow:minVarWidthStart
        /// <summary>
        /// Length-converted double keyed "alt:flow:minVarWidthStart".
        /// </summary>
        public readonly ParameterDef<double> AltFlowMinVarWidthStart;
        #endregion

        #region alt:flow:minWidth
        /// <summary>
        /// Length-converted lower width for fixed-width toolpaths, and the last of the "alt:flow:"
        /// entries.
        /// </summary>
        public readonly ParameterDef<double> AltFlowMinWidth;
        #endregion

        #region alt:ident:revision
        /// <summary>
        /// String-converted value that the constructor labels "Version". Its "main:" twin is
        /// MainIdentRevision.
        /// </summary>
        public readonly ParameterDef<string> AltIdentRevision;
        #endregion

        #region alt:material:basicExitAngle
        /// <summary>
        /// Angle-converted double. Each kind of exit in "alt:material:" comes as an Angle and
        /// Length pair, here with AltMaterialBasicExitDist.
        /// </summary>
        public readonly ParameterDef<double> AltMaterialBasicExitAngle;
        #endregion

        #region alt:material:basicExitDist
        /// <summary>
        /// Length-converted exit distance, paired with AltMaterialBasicExitAngle.
        /// </summary>
        public readonly ParameterDef<double> AltMaterialBasicExitDist;
        #endregion

        #region alt:material:closedExitAngle
        /// <summary>
        /// Angle-converted exit angle for closed curves.
        /// </summary>
        public readonly ParameterDef<double> AltMaterialClosedExitAngle;
        #endregion

        #region alt:material:closedExitDist
        /// <summary>
        /// Length-converted exit distance for closed curves.
        /// </summary>
        public readonly ParameterDef<double> AltMaterialClosedExitDist;
        #endregion

        #region alt:material:closedExitEdge
        /// <summary>
        /// Mode-converted string choosing an exit edge. It is the only Mode entry among the exit
        /// settings.
        /// </summary>
        public readonly ParameterDef<string> AltMaterialClosedExitEdge;
        #endregion

        #region alt:material:maxBridge
        /// <summary>
        /// Length-converted double that the constructor labels the maximum bridging distance.
        /// </summary>
        public readonly ParameterDef<double> AltMaterialMaxBridge;
        #endregion

        #region alt:material:minAirTravel
        /// <summary>
        /// Length-converted minimum air travel distance.
        /// </summary>
        public readonly ParameterDef<double> AltMaterialMinAirTravel;
        #endregion

        #region alt:material:nPartXCap
        /// <summary>
        /// Int count with Service editability, unlike most "alt:material:" entries, which are
        /// Technician-editable.
        /// </summary>
        public readonly ParameterDef<int> AltMaterialNPartXCap;
        #endregion

        #region alt:material:openExitAngle
        /// <summary>
        /// Angle-converted exit angle for open curves.
        /// </summary>
        public readonly ParameterDef<double> AltMaterialOpenExitAngle;
        #endregion

        #region alt:material:openExitDist
        /// <summary>
        /// Length-converted exit distance for open curves.
        /// </summary>
        public readonly ParameterDef<double> AltMaterialOpenExitDist;
        #endregion

        #region alt:material:remnantExitAngle
        /// <summary>
        /// Angle-converted exit angle for remnants.
        /// </summary>
        public readonly ParameterDef<double> AltMaterialRemnantExitAngle;
        #endregion

        #region alt:material:remnantExitDist
        /// <summary>
        /// Length-converted exit distance for remnants.
        /// </summary>
        public readonly ParameterDef<double> AltMaterialRemnantExitDist;
        #endregion

        #region alt:material:seamControlOffset
        /// <summary>
        /// Length-converted seam control offset distance.
        /// </summary>
        public readonly ParameterDef<double> AltMaterialSeamControlOffset;
        #endregion

        #region alt:material:sparseExitAngle
        /// <summary>
        /// Angle-converted exit angle for sparse rasters.
        /// </summary>
        public readonly ParameterDef<double> AltMaterialSparseExitAngle;
        #endregion

        #region alt:material:sparseExitDist
        /// <summary>
        /// Length-converted exit distance for sparse rasters.
        /// </summary>
        public readonly ParameterDef<double> AltMaterialSparseExitDist;
        #endregion

        #region alt:material:type
        /// <summary>
        /// Material type registered with the String conversion rather than Mode, and with Service
        /// editability.
        /// </summary>
        public readonly ParameterDef<string> AltMaterialType;
        #endregion

        #region alt:material:xShrink
        /// <summary>
        /// Shrink factors here use the Real conversion rather than Length, and the values are
        /// doubles.
        /// </summary>
        public readonly ParameterDef<double> AltMaterialXShrink;
        #endregion

        #region alt:material:xyShrink
        /// <summary>
        /// Real-converted XY factor. It is a separate key from the per-axis X and Y factors around
        /// it.
        /// </summary>
        public readonly ParameterDef<double> AltMaterialXyShrink;
        #endregion

        #region alt:material:yShrink
        /// <summary>
        /// Real-converted Y factor.
        /// </summary>
        public readonly ParameterDef<double> AltMaterialYShrink;
        #endregion

        #region alt:material:zShrink
        /// <summary>
        /// Real-converted Z factor, and the last of the "alt:material:" keys.
        /// </summary>
        public readonly ParameterDef<double> AltMaterialZShrink;
        #endregion

        #region alt:maxSTPLength
        /// <summary>
        /// Length-converted double whose Create call passes an empty category, unlike the "ext"
        /// category on AltMinPathLength next to it.
        /// </summary>
        public readonly ParameterDef<double> AltMaxSTPLength;
        #endregion

        #region alt:minPathLength
        /// <summary>
        /// Length-converted minimum toolpath length, category "ext".
        /// </summary>
        public readonly ParameterDef<double> AltMinPathLength;
        #endregion

        #region alt:minVertexDistance
        /// <summary>
        /// Length-converted minimum vertex distance, category "ext".
        /// </summary>
        public readonly ParameterDef<double> AltMinVertexDistance;
        #endregion

        #region alt:rasterPen:angleBasedRP
        /// <summary>
        /// String-converted value. In this class the Array conversion is used only by the tower
        /// layer keys.
        /// </summary>
        public readonly ParameterDef<string> AltRasterPenAngleBasedRP;
        #endregion

        #region alt:rasterPen:constantFactor
        /// <summary>
        /// Real-converted constant factor. Several "alt:rasterPen:" factors below carry the same
        /// label text, so only the key tells them apart.
        /// </summary>
        public readonly ParameterDef<double> AltRasterPenConstantFactor;
        #endregion

        #region alt:rasterPen:constantFactorDblHi
        /// <summary>
        /// Real-converted factor for double high rasters.
        /// </summary>
        public readonly ParameterDef<double> AltRasterPenConstantFactorDblHi;
        #endregion

        #region alt:rasterPen:draftConstantFactor
        /// <summary>
        /// Real-converted draft factor. Its label text is the same as that of
        /// AltRasterPenConstantFactor.
        /// </summary>
        public readonly ParameterDef<double> AltRasterPenDraftConstantFactor;
        #endregion

        #region alt:rasterPen:enhancedInternalConstantFactor
        /// <summary>
        /// Real-converted factor for enhanced internal rasters.
        /// </summary>
        public readonly ParameterDef<double> AltRasterPenEnhancedInternalConstantFactor;
        #endregion

        #region alt:rasterPen:enhancedVisibleConstantFactor
        /// <summary>
        /// Real-converted factor for enhanced visible rasters.
        /// </summary>
        public readonly ParameterDef<double> AltRasterPenEnhancedVisibleConstantFactor;
        #endregion

        #region alt:rasterPen:fineConstantFactor
        /// <summary>
        /// Real-converted fine factor, again labelled only "Constant factor".
        /// </summary>
        public readonly ParameterDef<double> AltRasterPenFineConstantFactor;
        #endregion

        #region alt:rasterPen:lengthBasedRP
        /// <summary>
        /// String-converted setting for length-based penetration.
        /// </summary>
        public readonly ParameterDef<string> AltRasterPenLengthBasedRP;
        #endregion

        #region alt:rasterPen:lengthBasedRPEnhanced
        /// <summary>
        /// String-converted setting for length-based penetration on enhanced visible surfaces.
        /// </summary>
        public readonly ParameterDef<string> AltRasterPenLengthBasedRPEnhanced;
        #endregion

        #region alt:rasterPen:linearInterpolation
        /// <summary>
        /// Boolean switch with category "ext".
        /// </summary>
        public readonly ParameterDef<bool> AltRasterPenLinearInterpolation;
        #endregion

        #region alt:rasterPen:useAngle
        /// <summary>
        /// Boolean switch for angle-based penetration. A separate key, "alt:rasterPen:useAngle2",
        /// follows it.
        /// </summary>
        public readonly ParameterDef<bool> AltRasterPenUseAngle;
        #endregion

        #region alt:rasterPen:useAngle2
        /// <summary>
        /// Second Boolean angle switch with its own key. This class does not link it to
        /// AltRasterPenUseAngle.
        /// </summary>
        public readonly ParameterDef<bool> AltRasterPenUseAngle2;
        #endregion

        #region alt:rasterPen:useLength
        /// <summary>
        /// Boolean switch for length-based penetration.
        /// </summary>
        public readonly ParameterDef<bool> AltRasterPenUseLength;
        #endregion

        #region alt:secondLayer:width
        /// <summary>
        /// Length-converted second-layer width, mirrored by MainSecondLayerWidth.
        /// </summary>
        public readonly ParameterDef<double> AltSecondLayerWidth;
        #endregion

        #region alt:secondLayer:z
        /// <summary>
        /// Length-converted second-layer Z.
        /// </summary>
        public readonly ParameterDef<double> AltSecondLayerZ;
        #endregion

        #region alt:support:doubleBaseTop
        /// <summary>
        /// Boolean registered with an empty category, unlike most "alt:" entries, which carry
        /// "ext".
        /// </summary>
        public readonly ParameterDef<bool> AltSupportDoubleBaseTop;
        #endregion

        #region alt:support:doubleExtBaseFace
        /// <summary>
        /// Boolean registered with an empty category.
        /// </summary>
        public readonly ParameterDef<bool> AltSupportDoubleExtBaseFace;
        #endregion

        #region alt:support:doubleFace
        /// <summary>
        /// Boolean with Service editability and an empty category.
        /// </summary>
        public readonly ParameterDef<bool> AltSupportDoubleFace;
        #endregion

        #region alt:support:faceOffset
        /// <summary>
        /// Length-converted support face offset, registered with an empty category.
        /// </summary>
        public readonly ParameterDef<double> AltSupportFaceOffset;
        #endregion

        #region alt:support:growAmount
        /// <summary>
        /// Length-converted amount whose Create call passes no category and no label.
        /// </summary>
        public readonly ParameterDef<double> AltSupportGrowAmount;
        #endregion

        #region alt:support:growLimit
        /// <summary>
        /// Real-converted double. Its Create call passes no category and no label.
        /// </summary>
        public readonly ParameterDef<double> AltSupportGrowLimit;
        #endregion

        #region alt:support:perforateHeight
        /// <summary>
        /// Length-converted interval height used for perforation.
        /// </summary>
        public readonly ParameterDef<double> AltSupportPerforateHeight;
        #endregion

        #region alt:support:perforateMode
        /// <summary>
        /// Mode-converted string choosing the perforation style.
        /// </summary>
        public readonly ParameterDef<string> AltSupportPerforateMode;
        #endregion

        #region alt:support:perforateNLayers
        /// <summary>
        /// Int count of layers used for perforation.
        /// </summary>
        public readonly ParameterDef<int> AltSupportPerforateNLayers;
        #endregion

        #region alt:support:prefContourWidth
        /// <summary>
        /// Length-converted support contour width, category "ext".
        /// </summary>
        public readonly ParameterDef<double> AltSupportPrefContourWidth;
        #endregion

        #region alt:support:seamPlacement
        /// <summary>
        /// Mode-converted seam placement for support structures. The two keys below cover small and
        /// sparse support separately.
        /// </summary>
        public readonly ParameterDef<string> AltSupportSeamPlacement;
        #endregion

        #region alt:support:seamPlacementSmall
        /// <summary>
        /// Mode-converted seam placement for small support.
        /// </summary>
        public readonly ParameterDef<string> AltSupportSeamPlacementSmall;
        #endregion

        #region alt:support:seamPlacementSparse
        /// <summary>
        /// Mode-converted seam placement for sparse support.
        /// </summary>
        public readonly ParameterDef<string> AltSupportSeamPlacementSparse;
        #endregion

        #region alt:support:sparseAge
        /// <summary>
        /// Int value whose Create call passes an empty string for both category and label.
        /// </summary>
        public readonly ParameterDef<int> AltSupportSparseAge;
        #endregion

        #region alt:support:sparsePerimGap
        /// <summary>
        /// Length-converted contour air gap for sparse support.
        /// </summary>
        public readonly ParameterDef<double> AltSupportSparsePerimGap;
        #endregion

        #region alt:support:sparseRasterAir
        /// <summary>
        /// Length-converted raster air gap for sparse support. It is separate from
        /// "alt:base:sparseAir".
        /// </summary>
        public readonly ParameterDef<double> AltSupportSparseRasterAir;
        #endregion

        #region alt:support:sparseRasterWidth
        /// <summary>
        /// Length-converted raster width for sparse support.
        /// </summary>
        public readonly ParameterDef<double> AltSupportSparseRasterWidth;
        #endregion

        #region alt:support:supPerfPerimGap
        /// <summary>
        /// Length-converted contour air gap for support perforation.
        /// </summary>
        public readonly ParameterDef<double> AltSupportSupPerfPerimGap;
        #endregion

        #region alt:support:supPerfRasterWidth
        /// <summary>
        /// Length-converted raster road width for support perforation.
        /// </summary>
        public readonly ParameterDef<double> AltSupportSupPerfRasterWidth;
        #endregion

        #region alt:support:supbotsmallPerimGap
        /// <summary>
        /// Length-converted contour air gap for small support bottoms.
        /// </summary>
        public readonly ParameterDef<double> AltSupportSupbotsmallPerimGap;
        #endregion

        #region alt:support:supbottomPerimGap
        /// <summary>
        /// Length-converted contour air gap for support bottoms.
        /// </summary>
        public readonly ParameterDef<double> AltSupportSupbottomPerimGap;
        #endregion

        #region alt:support:supfaceAir
        /// <summary>
        /// Length-converted raster air gap for the support face.
        /// </summary>
        public readonly ParameterDef<double> AltSupportSupfaceAir;
        #endregion

        #region alt:support:supfaceContourWidth
        /// <summary>
        /// Length-converted contour width for the support face.
        /// </summary>
        public readonly ParameterDef<double> AltSupportSupfaceContourWidth;
        #endregion

        #region alt:support:supfacePerimGap
        /// <summary>
        /// Length-converted contour air gap for the support face.
        /// </summary>
        public readonly ParameterDef<double> AltSupportSupfacePerimGap;
        #endregion

        #region alt:support:supfaceWidth
        /// <summary>
        /// Length-converted raster width for the support face.
        /// </summary>
        public readonly ParameterDef<double> AltSupportSupfaceWidth;
        #endregion

        #region alt:support:supportAir
        /// <summary>
        /// Length-converted general support air gap.
        /// </summary>
        public readonly ParameterDef<double> AltSupportSupportAir;
        #endregion

        #region alt:support:supportBottom
        /// <summary>
        /// Boolean registered with no category and no label. The top-level key "useSupportBottom"
        /// is a different setting, held by UseSupportBottom.
        /// </summary>
        public readonly ParameterDef<bool> AltSupportSupportBottom;
        #endregion

        #region alt:support:supportBridgeWidth
        /// <summary>
        /// Length-converted bridge width, registered with an empty category.
        /// </summary>
        public readonly ParameterDef<double> AltSupportSupportBridgeWidth;
        #endregion

        #region alt:support:supportPerimGap
        /// <summary>
        /// Length-converted support contour air gap, category "ext".
        /// </summary>
        public readonly ParameterDef<double> AltSupportSupportPerimGap;
        #endregion

        #region alt:support:supportWidth
        /// <summary>
        /// Length-converted support width, category "ext".
        /// </summary>
        public readonly ParameterDef<double> AltSupportSupportWidth;
        #endregion

        #region alt:tip:size
        /// <summary>
        /// Length-converted tip size. MainTipSize is the "main:" twin.
        /// </summary>
        public readonly ParameterDef<double> AltTipSize;
        #endregion

        #region alt:tip:temperatureOffset
        /// <summary>
        /// Temperature offset registered with the Real conversion into a double, whereas
        /// OvenTempOffset is an Int.
        /// </summary>
        public readonly ParameterDef<double> AltTipTemperatureOffset;
        #endregion

        #region alt:tower:beadMode
        /// <summary>
        /// Bead mode registered with the String conversion rather than Mode. Its twin is
        /// MainTowerBeadMode.
        /// </summary>
        public readonly ParameterDef<string> AltTowerBeadMode;
        #endregion

        #region alt:tower:width
        /// <summary>
        /// Length-converted tower toolpath width.
        /// </summary>
        public readonly ParameterDef<double> AltTowerWidth;
        #endregion

        #region alt:tpLengthBuckets
        /// <summary>
        /// String-converted bucket brackets, and the last of the "alt:" keys.
        /// </summary>
        public readonly ParameterDef<string> AltTpLengthBuckets;
        #endregion

        #region anchorDisplayName
        /// <summary>
        /// String registered with category "anchorPin" and no label argument at all.
        /// </summary>
        public readonly ParameterDef<string> AnchorDisplayName;
        #endregion

        #region anchorFeatureId
        /// <summary>
        /// String registered with category "anchorPin" and no label argument.
        /// </summary>
        public readonly ParameterDef<string> AnchorFeatureId;
        #endregion

        #region anchorNozzleID
        /// <summary>
        /// Int extruder index registered with an empty category, although the other anchor keys use
        /// "anchorPin".
        /// </summary>
        public readonly ParameterDef<int> AnchorNozzleID;
        #endregion

        #region anchorPlatenDiam
        /// <summary>
        /// Length-converted bottom diameter, category "anchorPin".
        /// </summary>
        public readonly ParameterDef<double> AnchorPlatenDiam;
        #endregion

        #region anchorTopDiam
        /// <summary>
        /// Length-converted top diameter, category "anchorPin".
        /// </summary>
        public readonly ParameterDef<double> AnchorTopDiam;
        #endregion

        #region autoMinWall
        /// <summary>
        /// Boolean registered with an empty category. Its label refers to the wall thickness
        /// filter.
        /// </summary>
        public readonly ParameterDef<bool> AutoMinWall;
        #endregion

        #region basicSparseFillFlag
        /// <summary>
        /// Boolean with Service editability.
        /// </summary>
        public readonly ParameterDef<bool> BasicSparseFillFlag;
        #endregion

        #region bodyPrintMode
        /// <summary>
        /// Mode-converted string with Service editability.
        /// </summary>
        public readonly ParameterDef<string> BodyPrintMode;
        #endregion

        #region bottomOversize
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> BottomOversize;
        #endregion

        #region boxPartitionSize
        /// <summary>
        /// Length-converted size with Service editability.
        /// </summary>
        public readonly ParameterDef<double> BoxPartitionSize;
        #endregion

        #region buildLimit
        /// <summary>
        /// String field holding a Point3 value. Its key is ":buildLimit", with a leading colon that
        /// the region name above omits, and its Create call ends with an extra true argument.
        /// </summary>
        public readonly ParameterDef<string> BuildLimit;
        #endregion

        #region doUnifyingContour
        /// <summary>
        /// Boolean keyed ":doUnifyingContour". Its call has an empty category and label plus the
        /// trailing true.
        /// </summary>
        public readonly ParameterDef<bool> DoUnifyingContour;
        #endregion

        #region envelope
        /// <summary>
        /// String field holding a Point3 value keyed ":envelope". Its call also has the trailing
        /// true.
        /// </summary>
        public readonly ParameterDef<string> Envelope;
        #endregion

        #region travHeight
        /// <summary>
        /// Length-converted double keyed ":travHeight". Its call also has the trailing true.
        /// </summary>
        public readonly ParameterDef<double> TravHeight;
        #endregion

        #region travLayerHeight
        /// <summary>
        /// Length-converted double keyed ":travLayerHeight", the last of the colon-prefixed keys.
        /// </summary>
        public readonly ParameterDef<double> TravLayerHeight;
        #endregion

        #region buildMode
        /// <summary>
        /// Mode-converted string. BuildModeCase below is a separate Mode key.
        /// </summary>
        public readonly ParameterDef<string> BuildMode;
        #endregion

        #region buildModeCase
        /// <summary>
        /// Mode-converted string.
        /// </summary>
        public readonly ParameterDef<string> BuildModeCase;
        #endregion

        #region capExtendStyle
        /// <summary>
        /// Mode-converted string with Service editability.
        /// </summary>
        public readonly ParameterDef<string> CapExtendStyle;
        #endregion

        #region centerLocations
        /// <summary>
        /// String whose label describes a list of (x, y, z) positions, category "anchorPin". The
        /// field type is string, so at this level the list is only text.
        /// </summary>
        public readonly ParameterDef<string> CenterLocations;
        #endregion

        #region chainContours
        /// <summary>
        /// Boolean with Service editability.
        /// </summary>
        public readonly ParameterDef<bool> ChainContours;
        #endregion

        #region chainContoursSeparatingFirst
        /// <summary>
        /// Boolean with Technician editability, next to the Service-editable ChainContours.
        /// </summary>
        public readonly ParameterDef<bool> ChainContoursSeparatingFirst;
        #endregion

        #region cmbConnectRemnant
        /// <summary>
        /// Boolean with an empty category.
        /// </summary>
        public readonly ParameterDef<bool> CmbConnectRemnant;
        #endregion

        #region cmbSmartFlick
        /// <summary>
        /// Boolean with an empty category.
        /// </summary>
        public readonly ParameterDef<bool> CmbSmartFlick;
        #endregion

        #region cmbTrimVRJogMoves
        /// <summary>
        /// Boolean with an empty category.
        /// </summary>
        public readonly ParameterDef<bool> CmbTrimVRJogMoves;
        #endregion

        #region coatReadyMode
        /// <summary>
        /// Mode-converted string, category "ext".
        /// </summary>
        public readonly ParameterDef<string> CoatReadyMode;
        #endregion

        #region compatibleMaterial
        /// <summary>
        /// String-converted model material name.
        /// </summary>
        public readonly ParameterDef<string> CompatibleMaterial;
        #endregion

        #region compatibleSliceHeight
        /// <summary>
        /// Length-converted double.
        /// </summary>
        public readonly ParameterDef<double> CompatibleSliceHeight;
        #endregion

        #region compatibleSupport
        /// <summary>
        /// String-converted support material name.
        /// </summary>
        public readonly ParameterDef<string> CompatibleSupport;
        #endregion

        #region constrainSupportGrowth
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> ConstrainSupportGrowth;
        #endregion

        #region contourNozzleID
        /// <summary>
        /// Int extruder index for contours, one of several NozzleID integers in this class.
        /// </summary>
        public readonly ParameterDef<int> ContourNozzleID;
        #endregion

        #region cvxAngle
        /// <summary>
        /// Angle-converted double.
        /// </summary>
        public readonly ParameterDef<double> CvxAngle;
        #endregion

        #region cvxLength
        /// <summary>
        /// Length-converted double.
        /// </summary>
        public readonly ParameterDef<double> CvxLength;
        #endregion

        #region cylindricalSMART
        /// <summary>
        /// Boolean with Service editability.
        /// </summary>
        public readonly ParameterDef<bool> CylindricalSMART;
        #endregion

        #region ddmPartInteriorFill
        /// <summary>
        /// Mode-converted string.
        /// </summary>
        public readonly ParameterDef<string> DdmPartInteriorFill;
        #endregion

        #region defaultBodyThickness
        /// <summary>
        /// Real-converted double with Service editability, category "ext".
        /// </summary>
        public readonly ParameterDef<double> DefaultBodyThickness;
        #endregion

        #region defaultInfillDensity
        /// <summary>
        /// Real-converted double, category "ext".
        /// </summary>
        public readonly ParameterDef<double> DefaultInfillDensity;
        #endregion

        #region doBBoxReplace
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> DoBBoxReplace;
        #endregion

        #region doBoxPartition
        /// <summary>
        /// Boolean with Service editability.
        /// </summary>
        public readonly ParameterDef<bool> DoBoxPartition;
        #endregion

        #region doBridgeSparse
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> DoBridgeSparse;
        #endregion

        #region doCirclesCompensation
        /// <summary>
        /// Boolean switch. The hole and pin compensation settings are separate String keys.
        /// </summary>
        public readonly ParameterDef<bool> DoCirclesCompensation;
        #endregion

        #region doClassify
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> DoClassify;
        #endregion

        #region doConvexify
        /// <summary>
        /// Boolean. RestrictConvexify, CvxAngle and CvxLength are separate keys.
        /// </summary>
        public readonly ParameterDef<bool> DoConvexify;
        #endregion

        #region doExposedBottom
        /// <summary>
        /// Boolean with Service editability.
        /// </summary>
        public readonly ParameterDef<bool> DoExposedBottom;
        #endregion

        #region doF375mSupportBottom
        /// <summary>
        /// Boolean with User editability, one of the few entries not limited to Technician or
        /// Service.
        /// </summary>
        public readonly ParameterDef<bool> DoF375mSupportBottom;
        #endregion

        #region doFillFitOffset
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> DoFillFitOffset;
        #endregion

        #region doGrowMergeShrink
        /// <summary>
        /// Boolean. GrowMergeOffset is a separate Length key.
        /// </summary>
        public readonly ParameterDef<bool> DoGrowMergeShrink;
        #endregion

        #region doH2cont
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> DoH2cont;
        #endregion

        #region doH2rast
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> DoH2rast;
        #endregion

        #region doHRegistration
        /// <summary>
        /// Boolean. The registration pattern values are RegistrationAmplitude and
        /// RegistrationPeriod.
        /// </summary>
        public readonly ParameterDef<bool> DoHRegistration;
        #endregion

        #region doPerimeterAlt
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> DoPerimeterAlt;
        #endregion

        #region doSectionAfterSlicing
        /// <summary>
        /// Boolean registered with no category and no label.
        /// </summary>
        public readonly ParameterDef<bool> DoSectionAfterSlicing;
        #endregion

        #region doSimplify
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> DoSimplify;
        #endregion

        #region doSmooth
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> DoSmooth;
        #endregion

        #region doSupportFace2
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> DoSupportFace2;
        #endregion

        #region doTrimToContainer
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> DoTrimToContainer;
        #endregion

        #region doubleHighFillNozzleID
        /// <summary>
        /// Int extruder index for double high fill.
        /// </summary>
        public readonly ParameterDef<int> DoubleHighFillNozzleID;
        #endregion

        #region doubleHighSupportFlag
        /// <summary>
        /// Boolean with Technician editability.
        /// </summary>
        public readonly ParameterDef<bool> DoubleHighSupportFlag;
        #endregion

        #region draftModeGui
        /// <summary>
        /// Mode-converted string.
        /// </summary>
        public readonly ParameterDef<string> DraftModeGui;
        #endregion

        #region dumpSTLvertices
        /// <summary>
        /// Boolean registered with no category and no label.
        /// </summary>
        public readonly ParameterDef<bool> DumpSTLvertices;
        #endregion

        #region enableChainAllContours
        /// <summary>
        /// Boolean with an empty category.
        /// </summary>
        public readonly ParameterDef<bool> EnableChainAllContours;
        #endregion

        #region enhancedContoursAlongPartBorder
        /// <summary>
        /// Boolean with an empty category.
        /// </summary>
        public readonly ParameterDef<bool> EnhancedContoursAlongPartBorder;
        #endregion

        #region exposedProcessSeparatelyRatio
        /// <summary>
        /// Real-converted double registered with no category and no label.
        /// </summary>
        public readonly ParameterDef<double> ExposedProcessSeparatelyRatio;
        #endregion

        #region extendSparseFillToPreviousLeg
        /// <summary>
        /// Boolean with Service editability.
        /// </summary>
        public readonly ParameterDef<bool> ExtendSparseFillToPreviousLeg;
        #endregion

        #region extraAging
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> ExtraAging;
        #endregion

        #region extrudersInUse
        /// <summary>
        /// Int count of extruders. It is a separate key from CMaxExtruders.
        /// </summary>
        public readonly ParameterDef<int> ExtrudersInUse;
        #endregion

        #region filterClip
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> FilterClip;
        #endregion

        #region growAllGrowAmount
        /// <summary>
        /// Length-converted amount.
        /// </summary>
        public readonly ParameterDef<double> GrowAllGrowAmount;
        #endregion

        #region growMergeOffset
        /// <summary>
        /// Length-converted offset.
        /// </summary>
        public readonly ParameterDef<double> GrowMergeOffset;
        #endregion

        #region growSupports
        /// <summary>
        /// Mode-converted string with Service editability.
        /// </summary>
        public readonly ParameterDef<string> GrowSupports;
        #endregion

        #region holeCirclesCompensation
        /// <summary>
        /// String-converted value, like PinCirclesCompensation, rather than a numeric conversion.
        /// </summary>
        public readonly ParameterDef<string> HoleCirclesCompensation;
        #endregion

        #region inversePerforate
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> InversePerforate;
        #endregion

        #region invertMaterials
        /// <summary>
        /// Boolean.
        /// </summary>
        public readonly ParameterDef<bool> InvertMaterials;
        #endregion

        #region isContainment
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> IsContainment;
        #endregion

        #region linkExternalGap
        /// <summary>
        /// Gap registered with the Real conversion rather than Length.
        /// </summary>
        public readonly ParameterDef<double> LinkExternalGap;
        #endregion

        #region linkInternalGap
        /// <summary>
        /// Gap registered with the Real conversion rather than Length, like LinkExternalGap.
        /// </summary>
        public readonly ParameterDef<double> LinkInternalGap;
        #endregion

        #region longOffsetToolpath
        /// <summary>
        /// Boolean with Service editability.
        /// </summary>
        public readonly ParameterDef<bool> LongOffsetToolpath;
        #endregion

        #region main:baseBottomMatl
        /// <summary>
        /// First of the "main:" keys. The "main:" and "alt:" sets repeat many key suffixes, each in
        /// its own field; for example "main:baseBottomMatl" is held here and "alt:baseBottomMatl"
        /// in AltBaseBottomMatl.
        /// </summary>
        public readonly ParameterDef<string> MainBaseBottomMatl;
        #endregion

        #region main:baseFastMatl
        /// <summary>
        /// Mode-converted string, twin of AltBaseFastMatl.
        /// </summary>
        public readonly ParameterDef<string> MainBaseFastMatl;
        #endregion

        #region main:baseLevels
        /// <summary>
        /// Int count with Service editability, twin of AltBaseLevels.
        /// </summary>
        public readonly ParameterDef<int> MainBaseLevels;
        #endregion

        #region main:baseOversize
        /// <summary>
        /// Length-converted double with Service editability, twin of AltBaseOversize.
        /// </summary>
        public readonly ParameterDef<double> MainBaseOversize;
        #endregion

        #region main:firstLayer:width
        /// <summary>
        /// Length-converted width for the first layer.
        /// </summary>
        public readonly ParameterDef<double> MainFirstLayerWidth;
        #endregion

        #region main:firstLayer:z
        /// <summary>
        /// Length-converted first-layer Z.
        /// </summary>
        public readonly ParameterDef<double> MainFirstLayerZ;
        #endregion

        #region main:flow:maxAspect
        /// <summary>
        /// Real-converted upper aspect ratio.
        /// </summary>
        public readonly ParameterDef<double> MainFlowMaxAspect;
        #endregion

        #region main:flow:maxBeadArea
        /// <summary>
        /// Area-converted upper bead area.
        /// </summary>
        public readonly ParameterDef<double> MainFlowMaxBeadArea;
        #endregion

        #region main:flow:maxVarAspect
        /// <summary>
        /// Real-converted upper aspect ratio for variable width.
        /// </summary>
        public readonly ParameterDef<double> MainFlowMaxVarAspect;
        #endregion

        #region main:flow:maxVarBeadArea
        /// <summary>
        /// Area-converted upper bead area for variable width.
        /// </summary>
        public readonly ParameterDef<double> MainFlowMaxVarBeadArea;
        #endregion

        #region main:flow:maxVarWidth
        /// <summary>
        /// Length-converted upper variable width.
        /// </summary>
        public readonly ParameterDef<double> MainFlowMaxVarWidth;
        #endregion

        #region main:flow:maxWidth
        /// <summary>
        /// Length-converted upper fixed width.
        /// </summary>
        public readonly ParameterDef<double> MainFlowMaxWidth;
        #endregion

        #region main:flow:minAspect
        /// <summary>
        /// Real-converted lower aspect ratio.
        /// </summary>
        public readonly ParameterDef<double> MainFlowMinAspect;
        #endregion

        #region main:flow:minBeadArea
        /// <summary>
        /// Area-converted lower bead area.
        /// </summary>
        public readonly ParameterDef<double> MainFlowMinBeadArea;
        #endregion

        #region main:flow:minVarAspect
        /// <summary>
        /// Real-converted lower aspect ratio for variable width.
        /// </summary>
        public readonly ParameterDef<double> MainFlowMinVarAspect;
        #endregion

        #region main:flow:minVarBeadArea
        /// <summary>
        /// Area-converted lower bead area for variable width.
        /// </summary>
        public readonly ParameterDef<double> MainFlowMinVarBeadArea;
        #endregion

        #region main:flow:minVarWidth
        /// <summary>
        /// Length-converted lower variable width.
        /// </summary>
        public readonly ParameterDef<double> MainFlowMinVarWidth;
        #endregion

        #region main:flow:minVarWidthEnd
        /// <summary>
        /// Length-converted double keyed "main:flow:minVarWidthEnd".
        /// </summary>
        public readonly ParameterDef<double> MainFlowMinVarWidthEnd;
        #endregion

        #region main:flow:minVarWidthStart
        /// <summary>
        /// Length-converted double keyed "main:flow:minVarWidthStart".
        /// </summary>
        public readonly ParameterDef<double> MainFlowMinVarWidthStart;
        #endregion

        #region main:flow:minWidth
        /// <summary>
        /// Length-converted lower fixed width, and the last of the "main:flow:" keys.
        /// </summary>
        public readonly ParameterDef<double> MainFlowMinWidth;
        #endregion

        #region main:ident:revision
        /// <summary>
        /// String-converted value labelled "Version".
        /// </summary>
        public readonly ParameterDef<string> MainIdentRevision;
        #endregion

        #region main:material:basicExitAngle
        /// <summary>
        /// Angle-converted exit angle for basic support rasters.
        /// </summary>
        public readonly ParameterDef<double> MainMaterialBasicExitAngle;
        #endregion

        #region main:material:basicExitDist
        /// <summary>
        /// Length-converted exit distance for basic support rasters.
        /// </summary>
        public readonly ParameterDef<double> MainMaterialBasicExitDist;
        #endregion

        #region main:material:closedExitAngle
        /// <summary>
        /// Angle-converted exit angle for closed curves.
        /// </summary>
        public readonly ParameterDef<double> MainMaterialClosedExitAngle;
        #endregion

        #region main:material:closedExitDist
        /// <summary>
        /// Length-converted exit distance for closed curves.
        /// </summary>
        public readonly ParameterDef<double> MainMaterialClosedExitDist;
        #endregion

        #region main:material:closedExitEdge
        /// <summary>
        /// Mode-converted string choosing the exit edge.
        /// </summary>
        public readonly ParameterDef<string> MainMaterialClosedExitEdge;
        #endregion

        #region main:material:maxBridge
        /// <summary>
        /// Length-converted maximum bridging distance.
        /// </summary>
        public readonly ParameterDef<double> MainMaterialMaxBridge;
        #endregion

        #region main:material:minAirTravel
        /// <summary>
        /// Length-converted minimum air travel distance.
        /// </summary>
        public readonly ParameterDef<double> MainMaterialMinAirTravel;
        #endregion

        #region main:material:nPartXCap
        /// <summary>
        /// Int count with Service editability.
        /// </summary>
        public readonly ParameterDef<int> MainMaterialNPartXCap;
        #endregion

        #region main:material:openExitAngle
        /// <summary>
        /// Angle-converted exit angle for open curves.
        /// </summary>
        public readonly ParameterDef<double> MainMaterialOpenExitAngle;
        #endregion

        #region main:material:openExitDist
        /// <summary>
        /// Length-converted exit distance for open curves.
        /// </summary>
        public readonly ParameterDef<double> MainMaterialOpenExitDist;
        #endregion

        #region main:material:remnantExitAngle
        /// <summary>
        /// Angle-converted exit angle for remnants.
        /// </summary>
        public readonly ParameterDef<double> MainMaterialRemnantExitAngle;
        #endregion

        #region main:material:remnantExitDist
        /// <summary>
        /// Length-converted exit distance for remnants.
        /// </summary>
        public readonly ParameterDef<double> MainMaterialRemnantExitDist;
        #endregion

        #region main:material:seamControlOffset
        /// <summary>
        /// Length-converted seam control offset.
        /// </summary>
        public readonly ParameterDef<double> MainMaterialSeamControlOffset;
        #endregion

        #region main:material:sparseExitAngle
        /// <summary>
        /// Angle-converted exit angle for sparse rasters.
        /// </summary>
        public readonly ParameterDef<double> MainMaterialSparseExitAngle;
        #endregion

        #region main:material:sparseExitDist
        /// <summary>
        /// Length-converted exit distance for sparse rasters.
        /// </summary>
        public readonly ParameterDef<double> MainMaterialSparseExitDist;
        #endregion

        #region main:material:type
        /// <summary>
        /// String-converted material type with Service editability.
        /// </summary>
        public readonly ParameterDef<string> MainMaterialType;
        #endregion

        #region main:material:xShrink
        /// <summary>
        /// Real-converted X shrink factor.
        /// </summary>
        public readonly ParameterDef<double> MainMaterialXShrink;
        #endregion

        #region main:material:xyShrink
        /// <summary>
        /// Real-converted XY shrink factor.
        /// </summary>
        public readonly ParameterDef<double> MainMaterialXyShrink;
        #endregion

        #region main:material:yShrink
        /// <summary>
        /// Real-converted Y shrink factor.
        /// </summary>
        public readonly ParameterDef<double> MainMaterialYShrink;
        #endregion

        #region main:material:zShrink
        /// <summary>
        /// Real-converted Z shrink factor. The sinter shrink percentages near the end are separate
        /// Real keys.
        /// </summary>
        public readonly ParameterDef<double> MainMaterialZShrink;
        #endregion

        #region main:maxSTPLength
        /// <summary>
        /// Length-converted short toolpath length, registered with an empty category.
        /// </summary>
        public readonly ParameterDef<double> MainMaxSTPLength;
        #endregion

        #region main:minPathLength
        /// <summary>
        /// Length-converted minimum toolpath length.
        /// </summary>
        public readonly ParameterDef<double> MainMinPathLength;
        #endregion

        #region main:minRasterLength
        /// <summary>
        /// Length-converted double that exists only under "main:"; no "alt:minRasterLength" key is
        /// declared.
        /// </summary>
        public readonly ParameterDef<double> MainMinRasterLength;
        #endregion

        #region main:minRemnantToRasterLength
        /// <summary>
        /// Length-converted double that exists only under "main:".
        /// </summary>
        public readonly ParameterDef<double> MainMinRemnantToRasterLength;
        #endregion

        #region main:minVertexDistance
        /// <summary>
        /// Length-converted minimum vertex distance.
        /// </summary>
        public readonly ParameterDef<double> MainMinVertexDistance;
        #endregion

        #region main:part:CCAir
        /// <summary>
        /// First of the "main:part:" keys, which have no "alt:part:" counterparts in this class.
        /// Length-converted with Service editability.
        /// </summary>
        public readonly ParameterDef<double> MainPartCCAir;
        #endregion

        #region main:part:CRAirGap
        /// <summary>
        /// Length-converted contour/raster air gap with Service editability.
        /// </summary>
        public readonly ParameterDef<double> MainPartCRAirGap;
        #endregion

        #region main:part:contourDepthCount
        /// <summary>
        /// Int count of contours with Service editability.
        /// </summary>
        public readonly ParameterDef<int> MainPartContourDepthCount;
        #endregion

        #region main:part:innermostSparseRasterContourWidth
        /// <summary>
        /// Length-converted width with Technician editability.
        /// </summary>
        public readonly ParameterDef<double> MainPartInnermostSparseRasterContourWidth;
        #endregion

        #region main:part:interiorContourSeamDistance
        /// <summary>
        /// Length-converted clearance registered with an empty category.
        /// </summary>
        public readonly ParameterDef<double> MainPartInteriorContourSeamDistance;
        #endregion

        #region main:part:interiorContourSeamPlacement
        /// <summary>
        /// Mode-converted string choosing the placement method for interior contour start points.
        /// </summary>
        public readonly ParameterDef<string> MainPartInteriorContourSeamPlacement;
        #endregion

        #region main:part:prefContourWidth
        /// <summary>
        /// Length-converted contour width with Service editability.
        /// </summary>
        public readonly ParameterDef<double> MainPartPrefContourWidth;
        #endregion

        #region main:part:prefContourWidthForBootstrap
        /// <summary>
        /// Length-converted contour width kept under its own "ForBootstrap" key.
        /// </summary>
        public readonly ParameterDef<double> MainPartPrefContourWidthForBootstrap;
        #endregion

        #region main:part:rasterAir
        /// <summary>
        /// Length-converted raster air gap.
        /// </summary>
        public readonly ParameterDef<double> MainPartRasterAir;
        #endregion

        #region main:part:rasterAngle
        /// <summary>
        /// Angle-converted raster angle registered with an empty category.
        /// </summary>
        public readonly ParameterDef<double> MainPartRasterAngle;
        #endregion

        #region main:part:rasterAngle2
        /// <summary>
        /// Angle-converted double. The constructor labels it the raster delta angle.
        /// </summary>
        public readonly ParameterDef<double> MainPartRasterAngle2;
        #endregion

        #region main:part:rasterWidth
        /// <summary>
        /// Length-converted raster width.
        /// </summary>
        public readonly ParameterDef<double> MainPartRasterWidth;
        #endregion

        #region main:part:semisparseAirGap
        /// <summary>
        /// Length-converted semisparse air gap.
        /// </summary>
        public readonly ParameterDef<double> MainPartSemisparseAirGap;
        #endregion

        #region main:part:semisparseRasterWidth
        /// <summary>
        /// Length-converted semisparse raster width.
        /// </summary>
        public readonly ParameterDef<double> MainPartSemisparseRasterWidth;
        #endregion

        #region main:part:sparseAirGap
        /// <summary>
        /// Length-converted sparse fill air gap.
        /// </summary>
        public readonly ParameterDef<double> MainPartSparseAirGap;
        #endregion

        #region main:part:sparseBridgeAir
        /// <summary>
        /// Length-converted bridge air gap with Technician editability.
        /// </summary>
        public readonly ParameterDef<double> MainPartSparseBridgeAir;
        #endregion

        #region main:part:sparseBridgeWidth
        /// <summary>
        /// Length-converted bridge width with Technician editability.
        /// </summary>
        public readonly ParameterDef<double> MainPartSparseBridgeWidth;
        #endregion

        #region main:part:sparseCellSize
        /// <summary>
        /// Length-converted sparse fill cell size.
        /// </summary>
        public readonly ParameterDef<double> MainPartSparseCellSize;
        #endregion

        #region main:part:sparsePatternCycle
        /// <summary>
        /// Int pattern cycle registered with an empty category.
        /// </summary>
        public readonly ParameterDef<int> MainPartSparsePatternCycle;
        #endregion

        #region main:part:sparseRasterAngle
        /// <summary>
        /// Angle-converted sparse raster angle.
        /// </summary>
        public readonly ParameterDef<double> MainPartSparseRasterAngle;
        #endregion

        #region main:part:sparseRasterDelta
        /// <summary>
        /// Delta registered with the Angle conversion.
        /// </summary>
        public readonly ParameterDef<double> MainPartSparseRasterDelta;
        #endregion

        #region main:part:sparseRasterWidth
        /// <summary>
        /// Length-converted sparse raster width.
        /// </summary>
        public readonly ParameterDef<double> MainPartSparseRasterWidth;
        #endregion

        #region main:part:visibleSurfBottomCRAirGap
        /// <summary>
        /// Length-converted bottom visible contour/raster air gap.
        /// </summary>
        public readonly ParameterDef<double> MainPartVisibleSurfBottomCRAirGap;
        #endregion

        #region main:part:visibleSurfBottomRasterAirGap
        /// <summary>
        /// Length-converted bottom visible raster air gap.
        /// </summary>
        public readonly ParameterDef<double> MainPartVisibleSurfBottomRasterAirGap;
        #endregion

        #region main:part:visibleSurfBottomRasters
        /// <summary>
        /// Registered with the Length conversion even though the key names rasters, so the value is
        /// a double.
        /// </summary>
        public readonly ParameterDef<double> MainPartVisibleSurfBottomRasters;
        #endregion

        #region main:part:visibleSurfCRAirGap
        /// <summary>
        /// Length-converted visible contour/raster air gap.
        /// </summary>
        public readonly ParameterDef<double> MainPartVisibleSurfCRAirGap;
        #endregion

        #region main:part:visibleSurfContourCount
        /// <summary>
        /// Int count registered with an empty category.
        /// </summary>
        public readonly ParameterDef<int> MainPartVisibleSurfContourCount;
        #endregion

        #region main:part:visibleSurfIntRasterAirGap
        /// <summary>
        /// Length-converted internal raster air gap.
        /// </summary>
        public readonly ParameterDef<double> MainPartVisibleSurfIntRasterAirGap;
        #endregion

        #region main:part:visibleSurfIntRasterAirGapForBootstrap
        /// <summary>
        /// Length-converted internal raster air gap kept under a "ForBootstrap" key.
        /// </summary>
        public readonly ParameterDef<double> MainPartVisibleSurfIntRasterAirGapForBootstrap;
        #endregion

        #region main:part:visibleSurfRasterAirGap
        /// <summary>
        /// Length-converted visible raster air gap.
        /// </summary>
        public readonly ParameterDef<double> MainPartVisibleSurfRasterAirGap;
        #endregion

        #region main:part:visibleSurfRasterAirGapForBootstrap
        /// <summary>
        /// Length-converted visible raster air gap kept under a "ForBootstrap" key.
        /// </summary>
        public readonly ParameterDef<double> MainPartVisibleSurfRasterAirGapForBootstrap;
        #endregion

        #region main:part:visibleSurfaceInternalRasters
        /// <summary>
        /// Length-converted double for enhanced internal rasters.
        /// </summary>
        public readonly ParameterDef<double> MainPartVisibleSurfaceInternalRasters;
        #endregion

        #region main:part:visibleSurfaceRasters
        /// <summary>
        /// Length-converted double for enhanced visible rasters.
        /// </summary>
        public readonly ParameterDef<double> MainPartVisibleSurfaceRasters;
        #endregion

        #region main:part:visibleSurfaceRastersForBootstrap
        /// <summary>
        /// Length-converted double kept under a "ForBootstrap" key, with Service editability.
        /// </summary>
        public readonly ParameterDef<double> MainPartVisibleSurfaceRastersForBootstrap;
        #endregion

        #region main:rasterPen:angleBasedRP
        /// <summary>
        /// String-converted angle-based penetration setting.
        /// </summary>
        public readonly ParameterDef<string> MainRasterPenAngleBasedRP;
        #endregion

        #region main:rasterPen:constantFactor
        /// <summary>
        /// Real-converted constant factor.
        /// </summary>
        public readonly ParameterDef<double> MainRasterPenConstantFactor;
        #endregion

        #region main:rasterPen:constantFactorDblHi
        /// <summary>
        /// Real-converted factor for double high rasters.
        /// </summary>
        public readonly ParameterDef<double> MainRasterPenConstantFactorDblHi;
        #endregion

        #region main:rasterPen:draftConstantFactor
        /// <summary>
        /// Real-converted draft factor.
        /// </summary>
        public readonly ParameterDef<double> MainRasterPenDraftConstantFactor;
        #endregion

        #region main:rasterPen:enhancedInternalConstantFactor
        /// <summary>
        /// Real-converted factor for enhanced internal rasters.
        /// </summary>
        public readonly ParameterDef<double> MainRasterPenEnhancedInternalConstantFactor;
        #endregion

        #region main:rasterPen:enhancedVisibleConstantFactor
        /// <summary>
        /// Real-converted factor for enhanced visible rasters.
        /// </summary>
        public readonly ParameterDef<double> MainRasterPenEnhancedVisibleConstantFactor;
        #endregion

        #region main:rasterPen:fineConstantFactor
        /// <summary>
        /// Real-converted fine factor.
        /// </summary>
        public readonly ParameterDef<double> MainRasterPenFineConstantFactor;
        #endregion

        #region main:rasterPen:lengthBasedRP
        /// <summary>
        /// String-converted length-based penetration setting.
        /// </summary>
        public readonly ParameterDef<string> MainRasterPenLengthBasedRP;
        #endregion

        #region main:rasterPen:lengthBasedRPEnhanced
        /// <summary>
        /// String-converted length-based penetration setting for enhanced surfaces.
        /// </summary>
        public readonly ParameterDef<string> MainRasterPenLengthBasedRPEnhanced;
        #endregion

        #region main:rasterPen:linearInterpolation
        /// <summary>
        /// Boolean interpolation switch.
        /// </summary>
        public readonly ParameterDef<bool> MainRasterPenLinearInterpolation;
        #endregion

        #region main:rasterPen:useAngle
        /// <summary>
        /// Boolean angle switch.
        /// </summary>
        public readonly ParameterDef<bool> MainRasterPenUseAngle;
        #endregion

        #region main:rasterPen:useAngle2
        /// <summary>
        /// Second Boolean angle switch under its own key.
        /// </summary>
        public readonly ParameterDef<bool> MainRasterPenUseAngle2;
        #endregion

        #region main:rasterPen:useLength
        /// <summary>
        /// Boolean length switch.
        /// </summary>
        public readonly ParameterDef<bool> MainRasterPenUseLength;
        #endregion

        #region main:secondLayer:width
        /// <summary>
        /// Length-converted second-layer width.
        /// </summary>
        public readonly ParameterDef<double> MainSecondLayerWidth;
        #endregion

        #region main:secondLayer:z
        /// <summary>
        /// Length-converted second-layer Z.
        /// </summary>
        public readonly ParameterDef<double> MainSecondLayerZ;
        #endregion

        #region main:sinterable
        /// <summary>
        /// Boolean with User editability and category "ext". No "alt:sinterable" key is declared.
        /// </summary>
        public readonly ParameterDef<bool> MainSinterable;
        #endregion

        #region main:support:selfSupport
        /// <summary>
        /// Angle-converted self-supporting angle with Service editability. It is the only
        /// "main:support:" key.
        /// </summary>
        public readonly ParameterDef<double> MainSupportSelfSupport;
        #endregion

        #region main:tip:size
        /// <summary>
        /// Length-converted tip size.
        /// </summary>
        public readonly ParameterDef<double> MainTipSize;
        #endregion

        #region main:tip:temperatureOffset
        /// <summary>
        /// Real-converted tip temperature offset.
        /// </summary>
        public readonly ParameterDef<double> MainTipTemperatureOffset;
        #endregion

        #region main:tower:beadMode
        /// <summary>
        /// String-converted bead mode for the tower.
        /// </summary>
        public readonly ParameterDef<string> MainTowerBeadMode;
        #endregion

        #region main:tower:width
        /// <summary>
        /// Length-converted tower toolpath width.
        /// </summary>
        public readonly ParameterDef<double> MainTowerWidth;
        #endregion

        #region main:tpLengthBuckets
        /// <summary>
        /// String-converted bucket brackets, and the last of the "main:" keys.
        /// </summary>
        public readonly ParameterDef<string> MainTpLengthBuckets;
        #endregion

        #region manSurroundDepth
        /// <summary>
        /// Length-converted depth, distinct from the Service-editable SurroundDepth.
        /// </summary>
        public readonly ParameterDef<double> ManSurroundDepth;
        #endregion

        #region manualMode
        /// <summary>
        /// Boolean registered with no category and no label.
        /// </summary>
        public readonly ParameterDef<bool> ManualMode;
        #endregion

        #region manualType
        /// <summary>
        /// Mode-converted string.
        /// </summary>
        public readonly ParameterDef<string> ManualType;
        #endregion

        #region minAirHole
        /// <summary>
        /// Registered with the Area conversion, not Length.
        /// </summary>
        public readonly ParameterDef<double> MinAirHole;
        #endregion

        #region minimalBase
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> MinimalBase;
        #endregion

        #region modelDescriptiveTip
        /// <summary>
        /// String-converted tip name, category "ext".
        /// </summary>
        public readonly ParameterDef<string> ModelDescriptiveTip;
        #endregion

        #region modelInSupportNozzleID
        /// <summary>
        /// Int extruder index for model material inside support.
        /// </summary>
        public readonly ParameterDef<int> ModelInSupportNozzleID;
        #endregion

        #region modelMaterial
        /// <summary>
        /// String-converted model material name.
        /// </summary>
        public readonly ParameterDef<string> ModelMaterial;
        #endregion

        #region modelMaterialColor
        /// <summary>
        /// String-converted color, category "ext".
        /// </summary>
        public readonly ParameterDef<string> ModelMaterialColor;
        #endregion

        #region modelMaterialColorId
        /// <summary>
        /// Int color id, category "ext". It is kept separate from the String color.
        /// </summary>
        public readonly ParameterDef<int> ModelMaterialColorId;
        #endregion

        #region modelSupportFlag
        /// <summary>
        /// Boolean with Service editability.
        /// </summary>
        public readonly ParameterDef<bool> ModelSupportFlag;
        #endregion

        #region modelTip
        /// <summary>
        /// String-converted tip name, category "ext". Its label is the same as that of
        /// ModelDescriptiveTip.
        /// </summary>
        public readonly ParameterDef<string> ModelTip;
        #endregion

        #region modelerType
        /// <summary>
        /// Mode-converted string.
        /// </summary>
        public readonly ParameterDef<string> ModelerType;
        #endregion

        #region moveStart
        /// <summary>
        /// Length-converted double.
        /// </summary>
        public readonly ParameterDef<double> MoveStart;
        #endregion

        #region multiExtruderCompatibleMaterials
        /// <summary>
        /// String registered with no category and no label.
        /// </summary>
        public readonly ParameterDef<string> MultiExtruderCompatibleMaterials;
        #endregion

        #region multiExtruderCompatibleSliceHeights
        /// <summary>
        /// String registered with no category and no label, although the single-value
        /// CompatibleSliceHeight is Length-converted.
        /// </summary>
        public readonly ParameterDef<string> MultiExtruderCompatibleSliceHeights;
        #endregion

        #region multiExtruderCompatibleSupports
        /// <summary>
        /// String registered with no category and no label.
        /// </summary>
        public readonly ParameterDef<string> MultiExtruderCompatibleSupports;
        #endregion

        #region optimizeBase
        /// <summary>
        /// Boolean.
        /// </summary>
        public readonly ParameterDef<bool> OptimizeBase;
        #endregion

        #region ovenTempOffset
        /// <summary>
        /// Temperature offset registered with the Int conversion, so only whole numbers fit the int
        /// field.
        /// </summary>
        public readonly ParameterDef<int> OvenTempOffset;
        #endregion

        #region partExposedStyle
        /// <summary>
        /// Mode-converted string with Service editability, category "ext".
        /// </summary>
        public readonly ParameterDef<string> PartExposedStyle;
        #endregion

        #region partFaceOffset
        /// <summary>
        /// Length-converted offset.
        /// </summary>
        public readonly ParameterDef<double> PartFaceOffset;
        #endregion

        #region partFillStyle
        /// <summary>
        /// Mode-converted string with Service editability.
        /// </summary>
        public readonly ParameterDef<string> PartFillStyle;
        #endregion

        #region partInteriorDepthCount
        /// <summary>
        /// Int count with Service editability.
        /// </summary>
        public readonly ParameterDef<int> PartInteriorDepthCount;
        #endregion

        #region partInteriorStyle
        /// <summary>
        /// Mode-converted string with Service editability.
        /// </summary>
        public readonly ParameterDef<string> PartInteriorStyle;
        #endregion

        #region partNozzleID
        /// <summary>
        /// Int extruder index for the part.
        /// </summary>
        public readonly ParameterDef<int> PartNozzleID;
        #endregion

        #region partOffset
        /// <summary>
        /// Length-converted offset.
        /// </summary>
        public readonly ParameterDef<double> PartOffset;
        #endregion

        #region partOversize
        /// <summary>
        /// Length-converted double.
        /// </summary>
        public readonly ParameterDef<double> PartOversize;
        #endregion

        #region partSparseSolidLayers
        /// <summary>
        /// Int count with Service editability.
        /// </summary>
        public readonly ParameterDef<int> PartSparseSolidLayers;
        #endregion

        #region partSupportSpacingFlag
        /// <summary>
        /// Boolean.
        /// </summary>
        public readonly ParameterDef<bool> PartSupportSpacingFlag;
        #endregion

        #region perforateMinArea
        /// <summary>
        /// Area-converted double.
        /// </summary>
        public readonly ParameterDef<double> PerforateMinArea;
        #endregion

        #region pinCirclesCompensation
        /// <summary>
        /// String-converted value, like HoleCirclesCompensation.
        /// </summary>
        public readonly ParameterDef<string> PinCirclesCompensation;
        #endregion

        #region polyLastPoint
        /// <summary>
        /// String field holding a Point2 value.
        /// </summary>
        public readonly ParameterDef<string> PolyLastPoint;
        #endregion

        #region rasterNozzleID
        /// <summary>
        /// Int extruder index for rasters.
        /// </summary>
        public readonly ParameterDef<int> RasterNozzleID;
        #endregion

        #region regionGap
        /// <summary>
        /// Length-converted gap.
        /// </summary>
        public readonly ParameterDef<double> RegionGap;
        #endregion

        #region registrationAmplitude
        /// <summary>
        /// Length-converted amplitude.
        /// </summary>
        public readonly ParameterDef<double> RegistrationAmplitude;
        #endregion

        #region registrationPeriod
        /// <summary>
        /// Length-converted period.
        /// </summary>
        public readonly ParameterDef<double> RegistrationPeriod;
        #endregion

        #region removeHoles
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> RemoveHoles;
        #endregion

        #region removeSlivers
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> RemoveSlivers;
        #endregion

        #region restrictConvexify
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> RestrictConvexify;
        #endregion

        #region restrictPerf
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> RestrictPerf;
        #endregion

        #region reuseShadow
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> ReuseShadow;
        #endregion

        #region seamPlacement
        /// <summary>
        /// Mode-converted string. The support-specific placements are separate "alt:support:" keys.
        /// </summary>
        public readonly ParameterDef<string> SeamPlacement;
        #endregion

        #region seamRefPoint
        /// <summary>
        /// String field holding a Point2 value.
        /// </summary>
        public readonly ParameterDef<string> SeamRefPoint;
        #endregion

        #region sectionRasterGap
        /// <summary>
        /// Registered with the Boolean conversion, so the value is true or false rather than a
        /// distance.
        /// </summary>
        public readonly ParameterDef<bool> SectionRasterGap;
        #endregion

        #region sequenceControlFlag
        /// <summary>
        /// Boolean.
        /// </summary>
        public readonly ParameterDef<bool> SequenceControlFlag;
        #endregion

        #region sliceAutoClose
        /// <summary>
        /// Boolean.
        /// </summary>
        public readonly ParameterDef<bool> SliceAutoClose;
        #endregion

        #region sliceFilterTolerance
        /// <summary>
        /// Length-converted tolerance.
        /// </summary>
        public readonly ParameterDef<double> SliceFilterTolerance;
        #endregion

        #region sliceHeight
        /// <summary>
        /// Length-converted height with category "ext". AdaptiveSliceHeights and UseAdaptiveSlice
        /// are separate string keys.
        /// </summary>
        public readonly ParameterDef<double> SliceHeight;
        #endregion

        #region sliceOpenTolerance
        /// <summary>
        /// Length-converted tolerance.
        /// </summary>
        public readonly ParameterDef<double> SliceOpenTolerance;
        #endregion

        #region smallArea
        /// <summary>
        /// Area-converted double.
        /// </summary>
        public readonly ParameterDef<double> SmallArea;
        #endregion

        #region smallLarge
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> SmallLarge;
        #endregion

        #region sparseLarge
        /// <summary>
        /// Boolean whose label text is the key itself.
        /// </summary>
        public readonly ParameterDef<bool> SparseLarge;
        #endregion

        #region stlSinterShrinkXPercent
        /// <summary>
        /// Real-converted percentage with User editability.
        /// </summary>
        public readonly ParameterDef<double> StlSinterShrinkXPercent;
        #endregion

        #region stlSinterShrinkYPercent
        /// <summary>
        /// Real-converted percentage with User editability.
        /// </summary>
        public readonly ParameterDef<double> StlSinterShrinkYPercent;
        #endregion

        #region stlSinterShrinkZPercent
        /// <summary>
        /// Real-converted percentage with User editability.
        /// </summary>
        public readonly ParameterDef<double> StlSinterShrinkZPercent;
        #endregion

        #region supFaceMinWall
        /// <summary>
        /// Boolean.
        /// </summary>
        public readonly ParameterDef<bool> SupFaceMinWall;
        #endregion

        #region supFaceOffset
        /// <summary>
        /// Length-converted offset.
        /// </summary>
        public readonly ParameterDef<double> SupFaceOffset;
        #endregion

        #region supFacePerimeter
        /// <summary>
        /// Boolean with Service editability.
        /// </summary>
        public readonly ParameterDef<bool> SupFacePerimeter;
        #endregion

        #region supportBaseMode
        /// <summary>
        /// Mode-converted string with Service editability.
        /// </summary>
        public readonly ParameterDef<string> SupportBaseMode;
        #endregion

        #region supportBaseModePrint
        /// <summary>
        /// Mode-converted string with Service editability.
        /// </summary>
        public readonly ParameterDef<string> SupportBaseModePrint;
        #endregion

        #region supportDescriptiveTip
        /// <summary>
        /// String-converted tip name, category "ext".
        /// </summary>
        public readonly ParameterDef<string> SupportDescriptiveTip;
        #endregion

        #region supportGrowthVector
        /// <summary>
        /// String field holding a Point2 value.
        /// </summary>
        public readonly ParameterDef<string> SupportGrowthVector;
        #endregion

        #region supportMaterial
        /// <summary>
        /// String-converted support material name.
        /// </summary>
        public readonly ParameterDef<string> SupportMaterial;
        #endregion

        #region supportOffset
        /// <summary>
        /// Length-converted offset.
        /// </summary>
        public readonly ParameterDef<double> SupportOffset;
        #endregion

        #region supportOnEveryLayerOfPurgeTower
        /// <summary>
        /// Boolean.
        /// </summary>
        public readonly ParameterDef<bool> SupportOnEveryLayerOfPurgeTower;
        #endregion

        #region supportTip
        /// <summary>
        /// String-converted tip name, category "ext".
        /// </summary>
        public readonly ParameterDef<string> SupportTip;
        #endregion

        #region supportType
        /// <summary>
        /// Mode-converted string with Service editability.
        /// </summary>
        public readonly ParameterDef<string> SupportType;
        #endregion

        #region supportTypePrint
        /// <summary>
        /// Mode-converted string with Service editability.
        /// </summary>
        public readonly ParameterDef<string> SupportTypePrint;
        #endregion

        #region surroundDepth
        /// <summary>
        /// Length-converted depth with Service editability.
        /// </summary>
        public readonly ParameterDef<double> SurroundDepth;
        #endregion

        #region surroundGap
        /// <summary>
        /// Length-converted air gap with Service editability.
        /// </summary>
        public readonly ParameterDef<double> SurroundGap;
        #endregion

        #region surroundPart
        /// <summary>
        /// Boolean with Service editability.
        /// </summary>
        public readonly ParameterDef<bool> SurroundPart;
        #endregion

        #region targetWallThickness
        /// <summary>
        /// Length-converted thickness.
        /// </summary>
        public readonly ParameterDef<double> TargetWallThickness;
        #endregion

        #region tower:base:layers
        /// <summary>
        /// String field registered with the Array conversion. Its Create call passes no category
        /// and no label.
        /// </summary>
        public readonly ParameterDef<string> TowerBaseLayers;
        #endregion

        #region tower:base:numLayers
        /// <summary>
        /// Int count of customised base layers.
        /// </summary>
        public readonly ParameterDef<int> TowerBaseNumLayers;
        #endregion

        #region tower:geometryFile
        /// <summary>
        /// String-converted location value.
        /// </summary>
        public readonly ParameterDef<string> TowerGeometryFile;
        #endregion

        #region tower:part:geometryType
        /// <summary>
        /// Mode-converted string.
        /// </summary>
        public readonly ParameterDef<string> TowerPartGeometryType;
        #endregion

        #region tower:part:layers
        /// <summary>
        /// String field registered with the Array conversion, like TowerBaseLayers.
        /// </summary>
        public readonly ParameterDef<string> TowerPartLayers;
        #endregion

        #region tower:part:numContours
        /// <summary>
        /// Int count of contours.
        /// </summary>
        public readonly ParameterDef<int> TowerPartNumContours;
        #endregion

        #region tower:part:numLayers
        /// <summary>
        /// Int count of customised layers.
        /// </summary>
        public readonly ParameterDef<int> TowerPartNumLayers;
        #endregion

        #region tower:part:seamControl
        /// <summary>
        /// Mode-converted string registered with no category and no label.
        /// </summary>
        public readonly ParameterDef<string> TowerPartSeamControl;
        #endregion

        #region tower:part:zTraversal
        /// <summary>
        /// Mode-converted string.
        /// </summary>
        public readonly ParameterDef<string> TowerPartZTraversal;
        #endregion

        #region tower:version
        /// <summary>
        /// String-converted value keyed "tower:version".
        /// </summary>
        public readonly ParameterDef<string> TowerVersion;
        #endregion

        #region useAdaptiveSlice
        /// <summary>
        /// Registered with the Mode conversion, so it holds a choice as a string rather than a
        /// Boolean flag.
        /// </summary>
        public readonly ParameterDef<string> UseAdaptiveSlice;
        #endregion

        #region useBuildMode
        /// <summary>
        /// Boolean.
        /// </summary>
        public readonly ParameterDef<bool> UseBuildMode;
        #endregion

        #region useCoatReady
        /// <summary>
        /// Boolean with category "ext".
        /// </summary>
        public readonly ParameterDef<bool> UseCoatReady;
        #endregion

        #region useEndcapPenetration
        /// <summary>
        /// Boolean.
        /// </summary>
        public readonly ParameterDef<bool> UseEndcapPenetration;
        #endregion

        #region useEnhanced
        /// <summary>
        /// Boolean registered with no category and no label.
        /// </summary>
        public readonly ParameterDef<bool> UseEnhanced;
        #endregion

        #region useLegacyRemnantFill
        /// <summary>
        /// Boolean.
        /// </summary>
        public readonly ParameterDef<bool> UseLegacyRemnantFill;
        #endregion

        #region useNoPerimSparseFill
        /// <summary>
        /// Boolean.
        /// </summary>
        public readonly ParameterDef<bool> UseNoPerimSparseFill;
        #endregion

        #region useParallelPartRasters
        /// <summary>
        /// Boolean with Service editability, category "ext".
        /// </summary>
        public readonly ParameterDef<bool> UseParallelPartRasters;
        #endregion

        #region usePerLayerBaseDef
        /// <summary>
        /// Boolean registered with no category and no label.
        /// </summary>
        public readonly ParameterDef<bool> UsePerLayerBaseDef;
        #endregion

        #region useRastersInSameDirection
        /// <summary>
        /// Boolean.
        /// </summary>
        public readonly ParameterDef<bool> UseRastersInSameDirection;
        #endregion

        #region useRemnantFillCornering
        /// <summary>
        /// Boolean.
        /// </summary>
        public readonly ParameterDef<bool> UseRemnantFillCornering;
        #endregion

        #region useSMARTsupports
        /// <summary>
        /// Boolean. CylindricalSMART is a separate Service-editable key.
        /// </summary>
        public readonly ParameterDef<bool> UseSMARTsupports;
        #endregion

        #region useSupportBottom
        /// <summary>
        /// Boolean with Service editability and an empty label.
        /// </summary>
        public readonly ParameterDef<bool> UseSupportBottom;
        #endregion

        #region useSupportInPartSparse
        /// <summary>
        /// Boolean.
        /// </summary>
        public readonly ParameterDef<bool> UseSupportInPartSparse;
        #endregion

        #region useSupportTop
        /// <summary>
        /// Boolean with an empty label.
        /// </summary>
        public readonly ParameterDef<bool> UseSupportTop;
        #endregion

        #region useWallStabilizer
        /// <summary>
        /// Boolean registered with category "wallStabilizer" and no label.
        /// </summary>
        public readonly ParameterDef<bool> UseWallStabilizer;
        #endregion

        #region userDefinedMinWallThickness
        /// <summary>
        /// Length-converted thickness.
        /// </summary>
        public readonly ParameterDef<double> UserDefinedMinWallThickness;
        #endregion

        #region usesDataDrivenParams
        /// <summary>
        /// Boolean registered with no category and no label.
        /// </summary>
        public readonly ParameterDef<bool> UsesDataDrivenParams;
        #endregion

        #region variableWidthRemnantFill
        /// <summary>
        /// Boolean with Service editability.
        /// </summary>
        public readonly ParameterDef<bool> VariableWidthRemnantFill;
        #endregion

        #region visibleSurfaceNozzleID
        /// <summary>
        /// Int extruder index for visible rasters.
        /// </summary>
        public readonly ParameterDef<int> VisibleSurfaceNozzleID;
        #endregion

        #region vwrf:useWidthComp
        /// <summary>
        /// Boolean. The name drops the colon from "vwrf:useWidthComp".
        /// </summary>
        public readonly ParameterDef<bool> VwrfUseWidthComp;
        #endregion

        #region vwrf:widthComp
        /// <summary>
        /// String-converted value keyed "vwrf:widthComp".
        /// </summary>
        public readonly ParameterDef<string> VwrfWidthComp;
        #endregion

        #region wallBeadMode
        /// <summary>
        /// String-converted value registered with category "wallStabilizer" and no label.
        /// </summary>
        public readonly ParameterDef<string> WallBeadMode;
        #endregion

        #region wallContactPoints
        /// <summary>
        /// String whose label describes (x, y) pairs. It is kept as text, not Point2.
        /// </summary>
        public readonly ParameterDef<string> WallContactPoints;
        #endregion

        #region wallCurveWidth
        /// <summary>
        /// Length-converted width, category "wallStabilizer".
        /// </summary>
        public readonly ParameterDef<double> WallCurveWidth;
        #endregion

        #region wallDepth
        /// <summary>
        /// Length-converted separation, category "wallStabilizer".
        /// </summary>
        public readonly ParameterDef<double> WallDepth;
        #endregion

        #region wallFlatBack
        /// <summary>
        /// Boolean, category "wallStabilizer".
        /// </summary>
        public readonly ParameterDef<bool> WallFlatBack;
        #endregion

        #region wallNonContactGap
        /// <summary>
        /// Length-converted gap, category "wallStabilizer".
        /// </summary>
        public readonly ParameterDef<double> WallNonContactGap;
        #endregion

        #region wallPenetration
        /// <summary>
        /// Length-converted penetration, category "wallStabilizer".
        /// </summary>
        public readonly ParameterDef<double> WallPenetration;
        #endregion

        #region wallPenetrationInterval
        /// <summary>
        /// Length-converted interval registered with category "wallStabilizer" and no label.
        /// </summary>
        public readonly ParameterDef<double> WallPenetrationInterval;
        #endregion

        #region wallStartHeight
        /// <summary>
        /// Length-converted height registered with category "wallStabilizer" and no label.
        /// </summary>
        public readonly ParameterDef<double> WallStartHeight;
        #endregion

        #region wallStartZ
        /// <summary>
        /// Length-converted Z registered with category "wallStabilizer" and no label.
        /// </summary>
        public readonly ParameterDef<double> WallStartZ;
        #endregion

        #region zRegFeatureHeight
        /// <summary>
        /// Length-converted feature height.
        /// </summary>
        public readonly ParameterDef<double> ZRegFeatureHeight;
        #endregion

        #region zRegistrationSetback
        /// <summary>
        /// Length-converted setback, and the last field declared.
        /// </summary>
        public readonly ParameterDef<double> ZRegistrationSetback;
        #endregion
        //@@ Parameter definitions
        protected SliceDefinitions()
        {
            //@@ Parameter declarations
            CMaxExtruders = Create("CMaxExtruders", TypesConversions.Int, ParameterGroup.Process, Editability.Technician);
            // Because the fields are readonly, these constructor assignments are the only place
            // they can be set. A field declared above without a matching call here keeps its
            // default value. The key strings passed here match the region names above, except the
            // colon-prefixed keys further down.
            STLvtxPrecision = Create("STLvtxPrecision", TypesConversions.Int, ParameterGroup.Process, Editability.Technician);
            // Calls with four arguments pass only key, conversion, group and editability.
            AdaptiveSliceHeights = Create("adaptiveSliceHeights", TypesConversions.String, ParameterGroup.Process, Editability.Technician);
            // From here on most calls add a fifth argument (a category such as "", "ext",
            // "anchorPin" or "wallStabilizer") and a sixth (a display label).
            AllModelBuild = Create("allModelBuild", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "All model material");
            // The Length conversion goes with a ParameterDef<double> field. Changing the
            // conversion or the field type means keeping the two consistent.
            AltBaseCRAirGap = Create("alt:base:CRAirGap", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Contour/raster air gap");
            AltBasePerimeterWidth = Create("alt:base:perimeterWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Base contour width");
            AltBaseRasterAir = Create("alt:base:rasterAir", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Raster air gap");
            AltBaseSparseAir = Create("alt:base:sparseAir", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Sparse base raster air gap");
            AltBaseSparsePerimeterWidth = Create("alt:base:sparsePerimeterWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "BaseSparse contour width");
            AltBaseSparseRasterWidth = Create("alt:base:sparseRasterWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Sparse base raster width");
            AltBaseSparseWidth = Create("alt:base:sparseWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Sparse base raster width");
            AltBaseTopAir = Create("alt:base:topAir", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Top raster air gap");
            AltBaseTopWidth = Create("alt:base:topWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Top raster width");
            AltBaseWidth = Create("alt:base:width", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Raster width");
            // Mode conversion assigned to a ParameterDef<string> field.
            AltBaseBottomMatl = Create("alt:baseBottomMatl", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "ext", "Material for 1st base layer");
            AltBaseFastMatl = Create("alt:baseFastMatl", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "ext", "Material for base fast layer");
            // Editability differs per key. Here it is Service while the surrounding base widths
            // are Technician.
            AltBaseLevels = Create("alt:baseLevels", TypesConversions.Int, ParameterGroup.Process, Editability.Service, "ext", "Base layers");
            AltBaseOversize = Create("alt:baseOversize", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Base oversize");
            AltFineBasePerimeterWidth = Create("alt:fineBasePerimeterWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Base contour width");
            AltFirstLayerWidth = Create("alt:firstLayer:width", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "First layer width");
            AltFirstLayerZ = Create("alt:firstLayer:z", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "First layer Z");
            // Ratios in this block use Real, widths use Length and bead areas use Area, and all
            // three land in double fields.
            AltFlowMaxAspect = Create("alt:flow:maxAspect", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Maximum aspect ratio");
            AltFlowMaxBeadArea = Create("alt:flow:maxBeadArea", TypesConversions.Area, ParameterGroup.Process, Editability.Technician, "ext", "Maximum bead area");
            AltFlowMaxVarAspect = Create("alt:flow:maxVarAspect", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Maximum variable width aspect ratio");
            AltFlowMaxVarBeadArea = Create("alt:flow:maxVarBeadArea", TypesConversions.Area, ParameterGroup.Process, Editability.Technician, "ext", "Maximum variable width bead area");
            AltFlowMaxVarWidth = Create("alt:flow:maxVarWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Maximum variable toolpath width");
            AltFlowMaxWidth = Create("alt:flow:maxWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Maximum toolpath width");
            AltFlowMinAspect = Create("alt:flow:minAspect", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Minimum aspect ratio");
            AltFlowMinBeadArea = Create("alt:flow:minBeadArea", TypesConversions.Area, ParameterGroup.Process, Editability.Technician, "ext", "Minimum bead area");
            AltFlowMinVarAspect = Create("alt:flow:minVarAspect", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Minimum variable width aspect ratio");
            AltFlowMinVarBeadArea = Create("alt:flow:minVarBeadArea", TypesConversions.Area, ParameterGroup.Process, Editability.Technician, "ext", "Minimum variable width bead area");
            AltFlowMinVarWidth = Create("alt:flow:minVarWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Minimum variable toolpath width");
            AltFlowMinVarWidthEnd = Create("alt:flow:minVarWidthEnd", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Minimum variable width end");
            AltFlowMinVarWidthStart = Create("alt:flow:minVarWidthStart", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Minimum variable width start");
            AltFlowMinWidth = Create("alt:flow:minWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Minimum toolpath width");
            AltIdentRevision = Create("alt:ident:revision", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "ext", "Version");
            // Angles use the Angle conversion while their paired distances on the next line use
            // Length.
            AltMaterialBasicExitAngle = Create("alt:material:basicExitAngle", TypesConversions.Angle, ParameterGroup.Process, Editability.Technician, "ext", "Exit angle for basic support rasters");
            AltMaterialBasicExitDist = Create("alt:material:basicExitDist", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Exit distance for basic support rasters");
            AltMaterialClosedExitAngle = Create("alt:material:closedExitAngle", TypesConversions.Angle, ParameterGroup.Process, Editability.Technician, "ext", "Exit angle for closed curve");
            AltMaterialClosedExitDist = Create("alt:material:closedExitDist", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Exit distance for closed curve");
            AltMaterialClosedExitEdge = Create("alt:material:closedExitEdge", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "ext", "Exit edge for closed curve");
            AltMaterialMaxBridge = Create("alt:material:maxBridge", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Maximum bridging distance");
            AltMaterialMinAirTravel = Create("alt:material:minAirTravel", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Minimum air travel distance");
            // Service editability, as on the "main:" twin at MainMaterialNPartXCap.
            AltMaterialNPartXCap = Create("alt:material:nPartXCap", TypesConversions.Int, ParameterGroup.Process, Editability.Service, "ext", "Number of extra CAP layers");
            AltMaterialOpenExitAngle = Create("alt:material:openExitAngle", TypesConversions.Angle, ParameterGroup.Process, Editability.Technician, "ext", "Exit angle for open curve");
            AltMaterialOpenExitDist = Create("alt:material:openExitDist", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Exit distance for open curve");
            AltMaterialRemnantExitAngle = Create("alt:material:remnantExitAngle", TypesConversions.Angle, ParameterGroup.Process, Editability.Technician, "ext", "Exit angle for remnants");
            AltMaterialRemnantExitDist = Create("alt:material:remnantExitDist", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Exit distance for remnants");
            AltMaterialSeamControlOffset = Create("alt:material:seamControlOffset", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Seam control offset distance");
            AltMaterialSparseExitAngle = Create("alt:material:sparseExitAngle", TypesConversions.Angle, ParameterGroup.Process, Editability.Technician, "ext", "Exit angle for sparse rasters");
            AltMaterialSparseExitDist = Create("alt:material:sparseExitDist", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Exit distance for sparse rasters");
            AltMaterialType = Create("alt:material:type", TypesConversions.String, ParameterGroup.Process, Editability.Service, "ext", "Material type");
            AltMaterialXShrink = Create("alt:material:xShrink", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "X shrink factor");
            AltMaterialXyShrink = Create("alt:material:xyShrink", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "XY shrink factor");
            AltMaterialYShrink = Create("alt:material:yShrink", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Y shrink factor");
            AltMaterialZShrink = Create("alt:material:zShrink", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Z shrink factor");
            // Empty category inside the "alt:" block. The next two calls go back to "ext".
            AltMaxSTPLength = Create("alt:maxSTPLength", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Short toolpath length");
            AltMinPathLength = Create("alt:minPathLength", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Minimum toolpath length");
            AltMinVertexDistance = Create("alt:minVertexDistance", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Minimum vertex distance");
            // Penetration arrays are passed the String conversion. Array is used only for the
            // tower layer keys.
            AltRasterPenAngleBasedRP = Create("alt:rasterPen:angleBasedRP", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "ext", "Angle-based raster penetration array");
            AltRasterPenConstantFactor = Create("alt:rasterPen:constantFactor", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Constant factor");
            AltRasterPenConstantFactorDblHi = Create("alt:rasterPen:constantFactorDblHi", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Constant factor for double high rasters");
            AltRasterPenDraftConstantFactor = Create("alt:rasterPen:draftConstantFactor", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Constant factor");
            AltRasterPenEnhancedInternalConstantFactor = Create("alt:rasterPen:enhancedInternalConstantFactor", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Constant factor for internal raster");
            AltRasterPenEnhancedVisibleConstantFactor = Create("alt:rasterPen:enhancedVisibleConstantFactor", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Constant factor for visible raster");
            AltRasterPenFineConstantFactor = Create("alt:rasterPen:fineConstantFactor", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Constant factor");
            AltRasterPenLengthBasedRP = Create("alt:rasterPen:lengthBasedRP", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "ext", "Length-based raster penetration array");
            AltRasterPenLengthBasedRPEnhanced = Create("alt:rasterPen:lengthBasedRPEnhanced", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "ext", "Length-based raster penetration array for enhanced visible surfaces");
            AltRasterPenLinearInterpolation = Create("alt:rasterPen:linearInterpolation", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "ext", "On/Off switch for linear interpolation of raster penetration");
            AltRasterPenUseAngle = Create("alt:rasterPen:useAngle", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "ext", "Use angle-based raster penetration");
            AltRasterPenUseAngle2 = Create("alt:rasterPen:useAngle2", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "ext", "Use angle-based raster penetration (new)");
            AltRasterPenUseLength = Create("alt:rasterPen:useLength", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "ext", "Use length-based raster penetration");
            AltSecondLayerWidth = Create("alt:secondLayer:width", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Second layer width");
            AltSecondLayerZ = Create("alt:secondLayer:z", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Second layer Z");
            // The support entries mix empty categories with "ext", so the category cannot be
            // inferred from the key prefix.
            AltSupportDoubleBaseTop = Create("alt:support:doubleBaseTop", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Two layers of base top");
            AltSupportDoubleExtBaseFace = Create("alt:support:doubleExtBaseFace", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Double support face under part");
            AltSupportDoubleFace = Create("alt:support:doubleFace", TypesConversions.Boolean, ParameterGroup.Process, Editability.Service, "", "Two layers of support face");
            AltSupportFaceOffset = Create("alt:support:faceOffset", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Support face offset");
            // Four-argument call: no category or label, unlike its neighbours.
            AltSupportGrowAmount = Create("alt:support:growAmount", TypesConversions.Length, ParameterGroup.Process, Editability.Technician);
            // Four-argument call using Real, not Length, for this limit.
            AltSupportGrowLimit = Create("alt:support:growLimit", TypesConversions.Real, ParameterGroup.Process, Editability.Technician);
            AltSupportPerforateHeight = Create("alt:support:perforateHeight", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Interval height");
            AltSupportPerforateMode = Create("alt:support:perforateMode", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "", "Perforation style");
            AltSupportPerforateNLayers = Create("alt:support:perforateNLayers", TypesConversions.Int, ParameterGroup.Process, Editability.Technician, "", "Number of Layers");
            AltSupportPrefContourWidth = Create("alt:support:prefContourWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Support contour width");
            AltSupportSeamPlacement = Create("alt:support:seamPlacement", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "", "Seam Placement for support structures");
            AltSupportSeamPlacementSmall = Create("alt:support:seamPlacementSmall", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "", "Seam Placement for supportSmall");
            AltSupportSeamPlacementSparse = Create("alt:support:seamPlacementSparse", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "", "Seam Placement for supportSparse");
            // Both category and label passed as empty strings.
            AltSupportSparseAge = Create("alt:support:sparseAge", TypesConversions.Int, ParameterGroup.Process, Editability.Technician, "", "");
            AltSupportSparsePerimGap = Create("alt:support:sparsePerimGap", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Support sparse contour air gap");
            AltSupportSparseRasterAir = Create("alt:support:sparseRasterAir", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Sparse raster air gap");
            AltSupportSparseRasterWidth = Create("alt:support:sparseRasterWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Sparse raster width");
            AltSupportSupPerfPerimGap = Create("alt:support:supPerfPerimGap", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Support perforation contour air gap");
            AltSupportSupPerfRasterWidth = Create("alt:support:supPerfRasterWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Support perforation raster road width");
            AltSupportSupbotsmallPerimGap = Create("alt:support:supbotsmallPerimGap", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Support bottom small contour air gap");
            AltSupportSupbottomPerimGap = Create("alt:support:supbottomPerimGap", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Support bottom contour air gap");
            AltSupportSupfaceAir = Create("alt:support:supfaceAir", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Support face raster air gap");
            AltSupportSupfaceContourWidth = Create("alt:support:supfaceContourWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Support face contour width");
            AltSupportSupfacePerimGap = Create("alt:support:supfacePerimGap", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Support face contour air gap");
            AltSupportSupfaceWidth = Create("alt:support:supfaceWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Support face raster width");
            AltSupportSupportAir = Create("alt:support:supportAir", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Support air gap");
            // Four-argument call for a Boolean.
            AltSupportSupportBottom = Create("alt:support:supportBottom", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician);
            AltSupportSupportBridgeWidth = Create("alt:support:supportBridgeWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Support bridge width");
            AltSupportSupportPerimGap = Create("alt:support:supportPerimGap", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Support contour air gap");
            AltSupportSupportWidth = Create("alt:support:supportWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Support width");
            AltTipSize = Create("alt:tip:size", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Tip size");
            AltTipTemperatureOffset = Create("alt:tip:temperatureOffset", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Tip temperature offset/delta");
            AltTowerBeadMode = Create("alt:tower:beadMode", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "ext", "Tower alt bead mode above transitional layers");
            AltTowerWidth = Create("alt:tower:width", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Tower alt toolpath width above transitional layers");
            AltTpLengthBuckets = Create("alt:tpLengthBuckets", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "ext", "Toolpath length bucket brackets");
            // Five arguments: category "anchorPin" is given but no label.
            AnchorDisplayName = Create("anchorDisplayName", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "anchorPin");
            AnchorFeatureId = Create("anchorFeatureId", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "anchorPin");
            // Empty category, although the anchor diameters and locations pass "anchorPin".
            AnchorNozzleID = Create("anchorNozzleID", TypesConversions.Int, ParameterGroup.Process, Editability.Technician, "", "Anchor extruder");
            AnchorPlatenDiam = Create("anchorPlatenDiam", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "anchorPin", "Bottom diameter");
            AnchorTopDiam = Create("anchorTopDiam", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "anchorPin", "Top diameter");
            AutoMinWall = Create("autoMinWall", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Apply Wall Thickness filter to part.");
            BasicSparseFillFlag = Create("basicSparseFillFlag", TypesConversions.Boolean, ParameterGroup.Process, Editability.Service, "", "Use Basic fill style in model material supports");
            BodyPrintMode = Create("bodyPrintMode", TypesConversions.Mode, ParameterGroup.Process, Editability.Service, "", "Body print mode");
            BottomOversize = Create("bottomOversize", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "bottomOversize");
            BoxPartitionSize = Create("boxPartitionSize", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "", "Box partition size");
            // The key carries a leading colon that the field name and region omit: ":buildLimit"
            // becomes BuildLimit. This call and the four that follow are the only ones passing a
            // seventh argument, true. The Point3 conversion fills a string field.
            BuildLimit = Create(":buildLimit", TypesConversions.Point3, ParameterGroup.Process, Editability.Technician, "", "Envelope build limit", true);
            // The seventh argument true, with both category and label empty.
            DoUnifyingContour = Create(":doUnifyingContour", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "", true);
            // The Point3 conversion into a string field, again with the trailing true.
            Envelope = Create(":envelope", TypesConversions.Point3, ParameterGroup.Process, Editability.Technician, "", "Envelope dimensions", true);
            // Length conversion with the trailing true.
            TravHeight = Create(":travHeight", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Traverse height", true);
            // Last call with a colon-prefixed key and the trailing true.
            TravLayerHeight = Create(":travLayerHeight", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Traverse layer height", true);
            BuildMode = Create("buildMode", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "", "System mode");
            BuildModeCase = Create("buildModeCase", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "", "System mode case");
            CapExtendStyle = Create("capExtendStyle", TypesConversions.Mode, ParameterGroup.Process, Editability.Service, "", "Cap layer extension");
            // The label speaks of a list of positions, but the conversion is String, so it stays
            // text.
            CenterLocations = Create("centerLocations", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "anchorPin", "Anchor pin center locations represented as a list of (x, y, z) positions");
            ChainContours = Create("chainContours", TypesConversions.Boolean, ParameterGroup.Process, Editability.Service, "", "Link contours");
            ChainContoursSeparatingFirst = Create("chainContoursSeparatingFirst", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Link contours separating exterior one");
            CmbConnectRemnant = Create("cmbConnectRemnant", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Connect Remnant and Rasters");
            CmbSmartFlick = Create("cmbSmartFlick", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Smart Flick");
            CmbTrimVRJogMoves = Create("cmbTrimVRJogMoves", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Trim Variable Width Jog Moves");
            CoatReadyMode = Create("coatReadyMode", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "ext", "CoatReady style");
            CompatibleMaterial = Create("compatibleMaterial", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "", "Compatible Model material");
            CompatibleSliceHeight = Create("compatibleSliceHeight", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Compatible Slice height");
            CompatibleSupport = Create("compatibleSupport", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "", "Compatible Support material");
            ConstrainSupportGrowth = Create("constrainSupportGrowth", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "constrainSupportGrowth");
            ContourNozzleID = Create("contourNozzleID", TypesConversions.Int, ParameterGroup.Process, Editability.Technician, "", "Contour extruder");
            CvxAngle = Create("cvxAngle", TypesConversions.Angle, ParameterGroup.Process, Editability.Technician, "", "cvxAngle");
            CvxLength = Create("cvxLength", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "cvxLength");
            CylindricalSMART = Create("cylindricalSMART", TypesConversions.Boolean, ParameterGroup.Process, Editability.Service, "", "Circular SMART");
            DdmPartInteriorFill = Create("ddmPartInteriorFill", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "", "Part interior fill for DDM materials");
            DefaultBodyThickness = Create("defaultBodyThickness", TypesConversions.Real, ParameterGroup.Process, Editability.Service, "ext", "Default body thickness");
            DefaultInfillDensity = Create("defaultInfillDensity", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Default infill density");
            DoBBoxReplace = Create("doBBoxReplace", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "doBBoxReplace");
            DoBoxPartition = Create("doBoxPartition", TypesConversions.Boolean, ParameterGroup.Process, Editability.Service, "", "Partition box supports");
            DoBridgeSparse = Create("doBridgeSparse", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "doBridgeSparse");
            DoCirclesCompensation = Create("doCirclesCompensation", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Use circle compensation");
            DoClassify = Create("doClassify", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "doClassify");
            DoConvexify = Create("doConvexify", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "doConvexify");
            DoExposedBottom = Create("doExposedBottom", TypesConversions.Boolean, ParameterGroup.Process, Editability.Service, "", "Find bottom visible surfaces");
            // First User-editable entry in the constructor.
            DoF375mSupportBottom = Create("doF375mSupportBottom", TypesConversions.Boolean, ParameterGroup.Process, Editability.User, "", "Model material support bottom");
            DoFillFitOffset = Create("doFillFitOffset", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "doFillFitOffset");
            DoGrowMergeShrink = Create("doGrowMergeShrink", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "doGrowMergeShrink");
            DoH2cont = Create("doH2cont", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "doH2cont");
            DoH2rast = Create("doH2rast", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "doH2rast");
            DoHRegistration = Create("doHRegistration", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Apply registration features");
            DoPerimeterAlt = Create("doPerimeterAlt", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "doPerimeterAlt");
            // Four-argument call.
            DoSectionAfterSlicing = Create("doSectionAfterSlicing", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician);
            DoSimplify = Create("doSimplify", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "doSimplify");
            DoSmooth = Create("doSmooth", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "doSmooth");
            DoSupportFace2 = Create("doSupportFace2", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "doSupportFace2");
            DoTrimToContainer = Create("doTrimToContainer", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "doTrimToContainer");
            DoubleHighFillNozzleID = Create("doubleHighFillNozzleID", TypesConversions.Int, ParameterGroup.Process, Editability.Technician, "", "Double high fill extruder");
            DoubleHighSupportFlag = Create("doubleHighSupportFlag", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Double high sparse supports");
            DraftModeGui = Create("draftModeGui", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "", "Part build style");
            // Four-argument call.
            DumpSTLvertices = Create("dumpSTLvertices", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician);
            EnableChainAllContours = Create("enableChainAllContours", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Link all contours");
            EnhancedContoursAlongPartBorder = Create("enhancedContoursAlongPartBorder", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Make additional contours along part border");
            // Four-argument call using Real.
            ExposedProcessSeparatelyRatio = Create("exposedProcessSeparatelyRatio", TypesConversions.Real, ParameterGroup.Process, Editability.Technician);
            ExtendSparseFillToPreviousLeg = Create("extendSparseFillToPreviousLeg", TypesConversions.Boolean, ParameterGroup.Process, Editability.Service, "", "Extend sparse fill to previous leg");
            ExtraAging = Create("extraAging", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "extraAging");
            ExtrudersInUse = Create("extrudersInUse", TypesConversions.Int, ParameterGroup.Process, Editability.Technician, "", "Number of extruders");
            FilterClip = Create("filterClip", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "filterClip");
            GrowAllGrowAmount = Create("growAllGrowAmount", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Support growth grow all grow amount");
            GrowMergeOffset = Create("growMergeOffset", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "growMergeOffset");
            GrowSupports = Create("growSupports", TypesConversions.Mode, ParameterGroup.Process, Editability.Service, "", "Grow supports");
            HoleCirclesCompensation = Create("holeCirclesCompensation", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "", "Hole circles compensation");
            InversePerforate = Create("inversePerforate", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "inversePerforate");
            InvertMaterials = Create("invertMaterials", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Invert build materials");
            IsContainment = Create("isContainment", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "isContainment");
            // The Real conversion is used for a gap here, whereas most gaps in this class use
            // Length.
            LinkExternalGap = Create("linkExternalGap", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "", "Outer contour link gap");
            LinkInternalGap = Create("linkInternalGap", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "", "Inside contour link gap");
            LongOffsetToolpath = Create("longOffsetToolpath", TypesConversions.Boolean, ParameterGroup.Process, Editability.Service, "", "Extend bridge layer to sparse rasters");
            // Start of the "main:" calls. Many match an "alt:" call in conversion, editability,
            // category and label, differing only in the key prefix.
            MainBaseBottomMatl = Create("main:baseBottomMatl", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "ext", "Material for 1st base layer");
            MainBaseFastMatl = Create("main:baseFastMatl", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "ext", "Material for base fast layer");
            MainBaseLevels = Create("main:baseLevels", TypesConversions.Int, ParameterGroup.Process, Editability.Service, "ext", "Base layers");
            MainBaseOversize = Create("main:baseOversize", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Base oversize");
            MainFirstLayerWidth = Create("main:firstLayer:width", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "First layer width");
            MainFirstLayerZ = Create("main:firstLayer:z", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "First layer Z");
            MainFlowMaxAspect = Create("main:flow:maxAspect", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Maximum aspect ratio");
            MainFlowMaxBeadArea = Create("main:flow:maxBeadArea", TypesConversions.Area, ParameterGroup.Process, Editability.Technician, "ext", "Maximum bead area");
            MainFlowMaxVarAspect = Create("main:flow:maxVarAspect", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Maximum variable width aspect ratio");
            MainFlowMaxVarBeadArea = Create("main:flow:maxVarBeadArea", TypesConversions.Area, ParameterGroup.Process, Editability.Technician, "ext", "Maximum variable width bead area");
            MainFlowMaxVarWidth = Create("main:flow:maxVarWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Maximum variable toolpath width");
            MainFlowMaxWidth = Create("main:flow:maxWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Maximum toolpath width");
            MainFlowMinAspect = Create("main:flow:minAspect", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Minimum aspect ratio");
            MainFlowMinBeadArea = Create("main:flow:minBeadArea", TypesConversions.Area, ParameterGroup.Process, Editability.Technician, "ext", "Minimum bead area");
            MainFlowMinVarAspect = Create("main:flow:minVarAspect", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Minimum variable width aspect ratio");
            MainFlowMinVarBeadArea = Create("main:flow:minVarBeadArea", TypesConversions.Area, ParameterGroup.Process, Editability.Technician, "ext", "Minimum variable width bead area");
            MainFlowMinVarWidth = Create("main:flow:minVarWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Minimum variable toolpath width");
            MainFlowMinVarWidthEnd = Create("main:flow:minVarWidthEnd", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Minimum variable width end");
            MainFlowMinVarWidthStart = Create("main:flow:minVarWidthStart", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Minimum variable width start");
            MainFlowMinWidth = Create("main:flow:minWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Minimum toolpath width");
            MainIdentRevision = Create("main:ident:revision", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "ext", "Version");
            MainMaterialBasicExitAngle = Create("main:material:basicExitAngle", TypesConversions.Angle, ParameterGroup.Process, Editability.Technician, "ext", "Exit angle for basic support rasters");
            MainMaterialBasicExitDist = Create("main:material:basicExitDist", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Exit distance for basic support rasters");
            MainMaterialClosedExitAngle = Create("main:material:closedExitAngle", TypesConversions.Angle, ParameterGroup.Process, Editability.Technician, "ext", "Exit angle for closed curve");
            MainMaterialClosedExitDist = Create("main:material:closedExitDist", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Exit distance for closed curve");
            MainMaterialClosedExitEdge = Create("main:material:closedExitEdge", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "ext", "Exit edge for closed curve");
            MainMaterialMaxBridge = Create("main:material:maxBridge", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Maximum bridging distance");
            MainMaterialMinAirTravel = Create("main:material:minAirTravel", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Minimum air travel distance");
            MainMaterialNPartXCap = Create("main:material:nPartXCap", TypesConversions.Int, ParameterGroup.Process, Editability.Service, "ext", "Number of extra CAP layers");
            MainMaterialOpenExitAngle = Create("main:material:openExitAngle", TypesConversions.Angle, ParameterGroup.Process, Editability.Technician, "ext", "Exit angle for open curve");
            MainMaterialOpenExitDist = Create("main:material:openExitDist", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Exit distance for open curve");
            MainMaterialRemnantExitAngle = Create("main:material:remnantExitAngle", TypesConversions.Angle, ParameterGroup.Process, Editability.Technician, "ext", "Exit angle for remnants");
            MainMaterialRemnantExitDist = Create("main:material:remnantExitDist", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Exit distance for remnants");
            MainMaterialSeamControlOffset = Create("main:material:seamControlOffset", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Seam control offset distance");
            MainMaterialSparseExitAngle = Create("main:material:sparseExitAngle", TypesConversions.Angle, ParameterGroup.Process, Editability.Technician, "ext", "Exit angle for sparse rasters");
            MainMaterialSparseExitDist = Create("main:material:sparseExitDist", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Exit distance for sparse rasters");
            MainMaterialType = Create("main:material:type", TypesConversions.String, ParameterGroup.Process, Editability.Service, "ext", "Material type");
            MainMaterialXShrink = Create("main:material:xShrink", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "X shrink factor");
            MainMaterialXyShrink = Create("main:material:xyShrink", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "XY shrink factor");
            MainMaterialYShrink = Create("main:material:yShrink", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Y shrink factor");
            MainMaterialZShrink = Create("main:material:zShrink", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Z shrink factor");
            MainMaxSTPLength = Create("main:maxSTPLength", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Short toolpath length");
            MainMinPathLength = Create("main:minPathLength", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Minimum toolpath length");
            // This key and the next have no "alt:" counterpart and pass an empty category.
            MainMinRasterLength = Create("main:minRasterLength", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Minimum raster toolpath length");
            MainMinRemnantToRasterLength = Create("main:minRemnantToRasterLength", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Minimum remnant fill length before switching to raster");
            MainMinVertexDistance = Create("main:minVertexDistance", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Minimum vertex distance");
            // The "main:part:" calls mostly use Service editability, with a few Technician
            // exceptions below.
            MainPartCCAir = Create("main:part:CCAir", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Contour/contour air gap");
            MainPartCRAirGap = Create("main:part:CRAirGap", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Contour/raster air gap");
            MainPartContourDepthCount = Create("main:part:contourDepthCount", TypesConversions.Int, ParameterGroup.Process, Editability.Service, "ext", "Number of contours");
            MainPartInnermostSparseRasterContourWidth = Create("main:part:innermostSparseRasterContourWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Innermost sparse raster contour width");
            MainPartInteriorContourSeamDistance = Create("main:part:interiorContourSeamDistance", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Interior contours start point clearance");
            MainPartInteriorContourSeamPlacement = Create("main:part:interiorContourSeamPlacement", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "", "Interior contours start point placement method");
            MainPartPrefContourWidth = Create("main:part:prefContourWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Contour width");
            MainPartPrefContourWidthForBootstrap = Create("main:part:prefContourWidthForBootstrap", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Contour width for Bootstrap only");
            MainPartRasterAir = Create("main:part:rasterAir", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Part raster air gap");
            // Raster angles use the Angle conversion and an empty category.
            MainPartRasterAngle = Create("main:part:rasterAngle", TypesConversions.Angle, ParameterGroup.Process, Editability.Service, "", "Raster angle");
            MainPartRasterAngle2 = Create("main:part:rasterAngle2", TypesConversions.Angle, ParameterGroup.Process, Editability.Service, "", "Raster delta angle");
            MainPartRasterWidth = Create("main:part:rasterWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Part raster width");
            MainPartSemisparseAirGap = Create("main:part:semisparseAirGap", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Part semisparse air gap");
            MainPartSemisparseRasterWidth = Create("main:part:semisparseRasterWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Semisparse raster width");
            MainPartSparseAirGap = Create("main:part:sparseAirGap", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Part sparse fill air gap");
            MainPartSparseBridgeAir = Create("main:part:sparseBridgeAir", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Part bridge air gap");
            MainPartSparseBridgeWidth = Create("main:part:sparseBridgeWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Part bridge width");
            MainPartSparseCellSize = Create("main:part:sparseCellSize", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Sparse fill cell size");
            MainPartSparsePatternCycle = Create("main:part:sparsePatternCycle", TypesConversions.Int, ParameterGroup.Process, Editability.Service, "", "Sparse pattern cycle");
            MainPartSparseRasterAngle = Create("main:part:sparseRasterAngle", TypesConversions.Angle, ParameterGroup.Process, Editability.Service, "", "Sparse raster angle");
            MainPartSparseRasterDelta = Create("main:part:sparseRasterDelta", TypesConversions.Angle, ParameterGroup.Process, Editability.Service, "", "Sparse raster delta angle");
            MainPartSparseRasterWidth = Create("main:part:sparseRasterWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Sparse raster width");
            MainPartVisibleSurfBottomCRAirGap = Create("main:part:visibleSurfBottomCRAirGap", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Bottom visible contour/raster air gap");
            MainPartVisibleSurfBottomRasterAirGap = Create("main:part:visibleSurfBottomRasterAirGap", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Bottom visible raster air gap");
            // Length conversion for a rasters setting, so the field is double.
            MainPartVisibleSurfBottomRasters = Create("main:part:visibleSurfBottomRasters", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Enhanced bottom visible rasters");
            MainPartVisibleSurfCRAirGap = Create("main:part:visibleSurfCRAirGap", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Visible contour/raster air gap");
            // Int conversion with an empty category.
            MainPartVisibleSurfContourCount = Create("main:part:visibleSurfContourCount", TypesConversions.Int, ParameterGroup.Process, Editability.Service, "", "Surface max contours");
            MainPartVisibleSurfIntRasterAirGap = Create("main:part:visibleSurfIntRasterAirGap", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Internal raster air gap");
            MainPartVisibleSurfIntRasterAirGapForBootstrap = Create("main:part:visibleSurfIntRasterAirGapForBootstrap", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Internal raster air gap");
            MainPartVisibleSurfRasterAirGap = Create("main:part:visibleSurfRasterAirGap", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Visible raster air gap");
            MainPartVisibleSurfRasterAirGapForBootstrap = Create("main:part:visibleSurfRasterAirGapForBootstrap", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Visible raster air gap");
            MainPartVisibleSurfaceInternalRasters = Create("main:part:visibleSurfaceInternalRasters", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Enhanced internal rasters");
            MainPartVisibleSurfaceRasters = Create("main:part:visibleSurfaceRasters", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Enhanced visible rasters");
            MainPartVisibleSurfaceRastersForBootstrap = Create("main:part:visibleSurfaceRastersForBootstrap", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "ext", "Enhanced visible rasters for Bootstrap only");
            MainRasterPenAngleBasedRP = Create("main:rasterPen:angleBasedRP", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "ext", "Angle-based raster penetration array");
            MainRasterPenConstantFactor = Create("main:rasterPen:constantFactor", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Constant factor");
            MainRasterPenConstantFactorDblHi = Create("main:rasterPen:constantFactorDblHi", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Constant factor for double high rasters");
            MainRasterPenDraftConstantFactor = Create("main:rasterPen:draftConstantFactor", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Constant factor");
            MainRasterPenEnhancedInternalConstantFactor = Create("main:rasterPen:enhancedInternalConstantFactor", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Constant factor for internal raster");
            MainRasterPenEnhancedVisibleConstantFactor = Create("main:rasterPen:enhancedVisibleConstantFactor", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Constant factor for visible raster");
            MainRasterPenFineConstantFactor = Create("main:rasterPen:fineConstantFactor", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Constant factor");
            MainRasterPenLengthBasedRP = Create("main:rasterPen:lengthBasedRP", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "ext", "Length-based raster penetration array");
            MainRasterPenLengthBasedRPEnhanced = Create("main:rasterPen:lengthBasedRPEnhanced", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "ext", "Length-based raster penetration array for enhanced visible surfaces");
            MainRasterPenLinearInterpolation = Create("main:rasterPen:linearInterpolation", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "ext", "On/Off switch for linear interpolation of raster penetration");
            MainRasterPenUseAngle = Create("main:rasterPen:useAngle", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "ext", "Use angle-based raster penetration");
            MainRasterPenUseAngle2 = Create("main:rasterPen:useAngle2", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "ext", "Use angle-based raster penetration (new)");
            MainRasterPenUseLength = Create("main:rasterPen:useLength", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "ext", "Use length-based raster penetration");
            MainSecondLayerWidth = Create("main:secondLayer:width", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Second layer width");
            MainSecondLayerZ = Create("main:secondLayer:z", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Second layer Z");
            // User-editable Boolean with category "ext".
            MainSinterable = Create("main:sinterable", TypesConversions.Boolean, ParameterGroup.Process, Editability.User, "ext", "Sinterable material");
            // Angle conversion with Service editability.
            MainSupportSelfSupport = Create("main:support:selfSupport", TypesConversions.Angle, ParameterGroup.Process, Editability.Service, "", "Self-supporting angle");
            MainTipSize = Create("main:tip:size", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Tip size");
            MainTipTemperatureOffset = Create("main:tip:temperatureOffset", TypesConversions.Real, ParameterGroup.Process, Editability.Technician, "ext", "Tip temperature offset/delta");
            MainTowerBeadMode = Create("main:tower:beadMode", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "ext", "Tower main bead mode above transitional layers");
            MainTowerWidth = Create("main:tower:width", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Tower main toolpath width above transitional layers");
            MainTpLengthBuckets = Create("main:tpLengthBuckets", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "ext", "Toolpath length bucket brackets");
            ManSurroundDepth = Create("manSurroundDepth", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Surround depth");
            // Four-argument call.
            ManualMode = Create("manualMode", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician);
            ManualType = Create("manualType", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "", "Start supporting");
            // Area conversion for a hole threshold.
            MinAirHole = Create("minAirHole", TypesConversions.Area, ParameterGroup.Process, Editability.Technician, "", "minAirHole");
            MinimalBase = Create("minimalBase", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "minimalBase");
            ModelDescriptiveTip = Create("modelDescriptiveTip", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "ext", "Model tip");
            ModelInSupportNozzleID = Create("modelInSupportNozzleID", TypesConversions.Int, ParameterGroup.Process, Editability.Technician, "", "Model extruder");
            ModelMaterial = Create("modelMaterial", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "", "Model material");
            ModelMaterialColor = Create("modelMaterialColor", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "ext", "Model material color");
            ModelMaterialColorId = Create("modelMaterialColorId", TypesConversions.Int, ParameterGroup.Process, Editability.Technician, "ext", "Model material color id");
            ModelSupportFlag = Create("modelSupportFlag", TypesConversions.Boolean, ParameterGroup.Process, Editability.Service, "", "Use model material where possible");
            ModelTip = Create("modelTip", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "ext", "Model tip");
            ModelerType = Create("modelerType", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "", "Modeler");
            MoveStart = Create("moveStart", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "moveStart");
            // This call and the next two pass only four arguments.
            MultiExtruderCompatibleMaterials = Create("multiExtruderCompatibleMaterials", TypesConversions.String, ParameterGroup.Process, Editability.Technician);
            MultiExtruderCompatibleSliceHeights = Create("multiExtruderCompatibleSliceHeights", TypesConversions.String, ParameterGroup.Process, Editability.Technician);
            MultiExtruderCompatibleSupports = Create("multiExtruderCompatibleSupports", TypesConversions.String, ParameterGroup.Process, Editability.Technician);
            OptimizeBase = Create("optimizeBase", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Contour base");
            // Int conversion for a temperature offset, unlike the Real tip temperature offsets.
            OvenTempOffset = Create("ovenTempOffset", TypesConversions.Int, ParameterGroup.Process, Editability.Technician, "", "Oven temperature offset");
            PartExposedStyle = Create("partExposedStyle", TypesConversions.Mode, ParameterGroup.Process, Editability.Service, "ext", "Visible surface style");
            PartFaceOffset = Create("partFaceOffset", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "partFaceOffset");
            PartFillStyle = Create("partFillStyle", TypesConversions.Mode, ParameterGroup.Process, Editability.Service, "", "Part fill style");
            PartInteriorDepthCount = Create("partInteriorDepthCount", TypesConversions.Int, ParameterGroup.Process, Editability.Service, "", "Number of interior contours");
            PartInteriorStyle = Create("partInteriorStyle", TypesConversions.Mode, ParameterGroup.Process, Editability.Service, "", "Part interior style");
            PartNozzleID = Create("partNozzleID", TypesConversions.Int, ParameterGroup.Process, Editability.Technician, "", "Part extruder");
            PartOffset = Create("partOffset", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "partOffset");
            PartOversize = Create("partOversize", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "partOversize");
            PartSparseSolidLayers = Create("partSparseSolidLayers", TypesConversions.Int, ParameterGroup.Process, Editability.Service, "", "Part sparse solid layers");
            PartSupportSpacingFlag = Create("partSupportSpacingFlag", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Double spacing between part and sparse supports");
            PerforateMinArea = Create("perforateMinArea", TypesConversions.Area, ParameterGroup.Process, Editability.Technician, "", "perforateMinArea");
            PinCirclesCompensation = Create("pinCirclesCompensation", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "", "Pin circles compensation");
            // Point2 conversion into a string field.
            PolyLastPoint = Create("polyLastPoint", TypesConversions.Point2, ParameterGroup.Process, Editability.Technician, "", "Last point");
            RasterNozzleID = Create("rasterNozzleID", TypesConversions.Int, ParameterGroup.Process, Editability.Technician, "", "Raster extruder");
            RegionGap = Create("regionGap", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Gap maintained between parts for multi-region models");
            RegistrationAmplitude = Create("registrationAmplitude", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Pattern amplitude");
            RegistrationPeriod = Create("registrationPeriod", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Pattern cycle distance");
            RemoveHoles = Create("removeHoles", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "removeHoles");
            RemoveSlivers = Create("removeSlivers", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "removeSlivers");
            RestrictConvexify = Create("restrictConvexify", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "restrictConvexify");
            RestrictPerf = Create("restrictPerf", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "restrictPerf");
            ReuseShadow = Create("reuseShadow", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "reuseShadow");
            SeamPlacement = Create("seamPlacement", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "", "Seam placement method");
            // Point2 conversion into a string field.
            SeamRefPoint = Create("seamRefPoint", TypesConversions.Point2, ParameterGroup.Process, Editability.Technician, "", "Reference point");
            SectionRasterGap = Create("sectionRasterGap", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Mating raster gaps");
            SequenceControlFlag = Create("sequenceControlFlag", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Minimize transition moves");
            SliceAutoClose = Create("sliceAutoClose", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Automatically close open curves");
            SliceFilterTolerance = Create("sliceFilterTolerance", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Curve filtering tolerance");
            SliceHeight = Create("sliceHeight", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "ext", "Slice height");
            SliceOpenTolerance = Create("sliceOpenTolerance", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Merge open curve tolerance");
            SmallArea = Create("smallArea", TypesConversions.Area, ParameterGroup.Process, Editability.Technician, "", "smallArea");
            SmallLarge = Create("smallLarge", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "smallLarge");
            SparseLarge = Create("sparseLarge", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "sparseLarge");
            // This call and the next two are User-editable Real percentages.
            StlSinterShrinkXPercent = Create("stlSinterShrinkXPercent", TypesConversions.Real, ParameterGroup.Process, Editability.User, "ext", "Sinter X shrink (%)");
            StlSinterShrinkYPercent = Create("stlSinterShrinkYPercent", TypesConversions.Real, ParameterGroup.Process, Editability.User, "ext", "Sinter Y shrink (%)");
            StlSinterShrinkZPercent = Create("stlSinterShrinkZPercent", TypesConversions.Real, ParameterGroup.Process, Editability.User, "ext", "Sinter Z shrink (%)");
            SupFaceMinWall = Create("supFaceMinWall", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Do Support Face min wall");
            SupFaceOffset = Create("supFaceOffset", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "supFaceOffset");
            SupFacePerimeter = Create("supFacePerimeter", TypesConversions.Boolean, ParameterGroup.Process, Editability.Service, "", "Add contour to support face");
            SupportBaseMode = Create("supportBaseMode", TypesConversions.Mode, ParameterGroup.Process, Editability.Service, "", "Supports to create");
            SupportBaseModePrint = Create("supportBaseModePrint", TypesConversions.Mode, ParameterGroup.Process, Editability.Service, "", "Base to create (Print)");
            SupportDescriptiveTip = Create("supportDescriptiveTip", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "ext", "Support tip");
            // Point2 conversion into a string field.
            SupportGrowthVector = Create("supportGrowthVector", TypesConversions.Point2, ParameterGroup.Process, Editability.Technician, "", "supportGrowthVector");
            SupportMaterial = Create("supportMaterial", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "", "Support material");
            SupportOffset = Create("supportOffset", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "supportOffset");
            SupportOnEveryLayerOfPurgeTower = Create("supportOnEveryLayerOfPurgeTower", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Define if support materials are on every level of the purge tower");
            SupportTip = Create("supportTip", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "ext", "Support tip");
            SupportType = Create("supportType", TypesConversions.Mode, ParameterGroup.Process, Editability.Service, "", "Support style");
            SupportTypePrint = Create("supportTypePrint", TypesConversions.Mode, ParameterGroup.Process, Editability.Service, "", "Support style (Print)");
            SurroundDepth = Create("surroundDepth", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "", "Depth");
            SurroundGap = Create("surroundGap", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "", "Air gap");
            SurroundPart = Create("surroundPart", TypesConversions.Boolean, ParameterGroup.Process, Editability.Service, "", "Surround part");
            TargetWallThickness = Create("targetWallThickness", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Target wall thickness");
            // Array conversion into a string field, with no category or label.
            TowerBaseLayers = Create("tower:base:layers", TypesConversions.Array, ParameterGroup.Process, Editability.Technician);
            TowerBaseNumLayers = Create("tower:base:numLayers", TypesConversions.Int, ParameterGroup.Process, Editability.Technician, "", "Number of customized base layers under purge tower");
            TowerGeometryFile = Create("tower:geometryFile", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "", "Location for purge tower geometry");
            TowerPartGeometryType = Create("tower:part:geometryType", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "", "Type of multi-material purge tower geometry");
            // Array conversion into a string field, with no category or label.
            TowerPartLayers = Create("tower:part:layers", TypesConversions.Array, ParameterGroup.Process, Editability.Technician);
            TowerPartNumContours = Create("tower:part:numContours", TypesConversions.Int, ParameterGroup.Process, Editability.Technician, "", "Number of contours above transitional layers in purge tower");
            TowerPartNumLayers = Create("tower:part:numLayers", TypesConversions.Int, ParameterGroup.Process, Editability.Technician, "", "Number of customized layers in purge tower");
            // Four-argument Mode call.
            TowerPartSeamControl = Create("tower:part:seamControl", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician);
            TowerPartZTraversal = Create("tower:part:zTraversal", TypesConversions.Mode, ParameterGroup.Process, Editability.Technician, "", "Direction of z traversal to construct purge tower");
            TowerVersion = Create("tower:version", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "", "Location for purge tower geometry");
            // Mode conversion for a value whose key starts with "use".
            UseAdaptiveSlice = Create("useAdaptiveSlice", TypesConversions.Mode, ParameterGroup.Process, Editability.Service, "", "Slice height style");
            UseBuildMode = Create("useBuildMode", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Use build mode");
            UseCoatReady = Create("useCoatReady", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "ext", "Allow use of CoatReady infill style");
            UseEndcapPenetration = Create("useEndcapPenetration", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Use endcap penetration");
            // Four-argument call.
            UseEnhanced = Create("useEnhanced", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician);
            UseLegacyRemnantFill = Create("useLegacyRemnantFill", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Use Insight 13.7 remnant fill");
            UseNoPerimSparseFill = Create("useNoPerimSparseFill", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Use no-perim sparse support fill");
            UseParallelPartRasters = Create("useParallelPartRasters", TypesConversions.Boolean, ParameterGroup.Process, Editability.Service, "ext", "Use parallel offset part rasters");
            // Four-argument call.
            UsePerLayerBaseDef = Create("usePerLayerBaseDef", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician);
            UseRastersInSameDirection = Create("useRastersInSameDirection", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Use rasters in same direction");
            UseRemnantFillCornering = Create("useRemnantFillCornering", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Use remnant fill cornering");
            UseSMARTsupports = Create("useSMARTsupports", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Turn on SMART supports");
            // Empty label.
            UseSupportBottom = Create("useSupportBottom", TypesConversions.Boolean, ParameterGroup.Process, Editability.Service, "", "");
            UseSupportInPartSparse = Create("useSupportInPartSparse", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Insert perforations in part sparse");
            // Empty label.
            UseSupportTop = Create("useSupportTop", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "");
            // Five arguments: category "wallStabilizer" without a label.
            UseWallStabilizer = Create("useWallStabilizer", TypesConversions.Boolean, ParameterGroup.Process, Editability.Service, "wallStabilizer");
            UserDefinedMinWallThickness = Create("userDefinedMinWallThickness", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Minimum wall thickness");
            // Four-argument call.
            UsesDataDrivenParams = Create("usesDataDrivenParams", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician);
            VariableWidthRemnantFill = Create("variableWidthRemnantFill", TypesConversions.Boolean, ParameterGroup.Process, Editability.Service, "", "Use variable width remnant fill");
            VisibleSurfaceNozzleID = Create("visibleSurfaceNozzleID", TypesConversions.Int, ParameterGroup.Process, Editability.Technician, "", "Visible raster extruder");
            VwrfUseWidthComp = Create("vwrf:useWidthComp", TypesConversions.Boolean, ParameterGroup.Process, Editability.Technician, "", "Use variable width remnant fill width compensation");
            VwrfWidthComp = Create("vwrf:widthComp", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "", "Variable width remnant fill width compensation array");
            // Five arguments with category "wallStabilizer".
            WallBeadMode = Create("wallBeadMode", TypesConversions.String, ParameterGroup.Process, Editability.Service, "wallStabilizer");
            // String conversion for a list of (x, y) pairs rather than Point2.
            WallContactPoints = Create("wallContactPoints", TypesConversions.String, ParameterGroup.Process, Editability.Technician, "wallStabilizer", "Stabilizer wall contact points as (x, y) pair");
            WallCurveWidth = Create("wallCurveWidth", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "wallStabilizer", "Toolpath width");
            WallDepth = Create("wallDepth", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "wallStabilizer", "Separation");
            WallFlatBack = Create("wallFlatBack", TypesConversions.Boolean, ParameterGroup.Process, Editability.Service, "wallStabilizer", "Flat back");
            WallNonContactGap = Create("wallNonContactGap", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "wallStabilizer", "Non-contact gap");
            WallPenetration = Create("wallPenetration", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "wallStabilizer", "Penetration");
            // This call and the next two pass category "wallStabilizer" without a label.
            WallPenetrationInterval = Create("wallPenetrationInterval", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "wallStabilizer");
            WallStartHeight = Create("wallStartHeight", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "wallStabilizer");
            WallStartZ = Create("wallStartZ", TypesConversions.Length, ParameterGroup.Process, Editability.Service, "wallStabilizer");
            ZRegFeatureHeight = Create("zRegFeatureHeight", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Height of features");
            // Last assignment. Any new field needs its own Create call in this block.
            ZRegistrationSetback = Create("zRegistrationSetback", TypesConversions.Length, ParameterGroup.Process, Editability.Technician, "", "Offset to features");
            //@@ Parameter declarations
        }

        /// <summary>
        /// Being static readonly, Slice is assigned once during type initialisation, which runs the
        /// constructor and so every Create call above. Every read of SliceDefinitions.Slice returns
        /// that same instance.
        /// </summary>
        public static readonly SliceDefinitions Slice = new SliceDefinitions();
    }
}
