using ProtoBuf;

namespace Telnedex.Model {
    [ProtoContract]
    public enum ParameterCategory {
        /// <summary>
        /// Values are fixed codes that run from 0 to 94 with no gaps. Append new categories at the
        /// end and never renumber.
        /// </summary>
        Material                             = 0,
        Support                              = 1,
        SliceHeight                          = 2,
        PartInteriorStyle                    = 3,
        PartBuildStyle                       = 4,
        PartSupportStyle                     = 5,
        ThinWallFilter                       = 6,
        PurgePartHeight                      = 7,
        BuildMode                            = 8,
        MaterialTip                          = 9,
        SupportTip                           = 10,
        FirstLayerMaterial                   = 11,
        VariableWidth                        = 12,
        ModelMaterialForSupports             = 13,
        BasicSparseFillFlag                  = 14,
        SelfSupportAngle                     = 15,
        BodyThickness                        = 16,
        RasterAngle                          = 17,
        InfillDensity                        = 18,
        AdaptiveSliceOption                  = 19,
        GrowSupports                         = 20,
        SupportBaseMode                      = 21,
        BodyPrintMode                        = 22,
        /// <summary>
        /// These three are percent values per axis, matching the XShrink, YShrink and ZShrink
        /// fields on ICmbInfo.
        /// </summary>
        stlSinterShrinkXPercent              = 23,
        stlSinterShrinkYPercent              = 24,
        stlSinterShrinkZPercent              = 25,
        SetterDraftAngle                     = 26,
        SetterInternal                       = 27,
        SetterLayersBelow                    = 28,
        SetterMaxHeight                      = 29,
        SetterMinThickness                   = 30,
        SetterTopHeight                      = 31,
        SetterXYOffset                       = 32,
        MaterialColor                        = 33,
        CompatibleMaterial                   = 34,
        CompatibleSupport                    = 35,
        CompatibleSliceHeight                = 36,
        /// <summary>
        /// The MultiExtruder entries come in groups of four per extra extruder, Material,
        /// MaterialColor, SliceHeight and Support, for extruders 3 and 4.
        /// </summary>
        MultiExtruderCompatibleMaterials     = 37,
        MultiExtruderCompatibleSupports      = 38,
        MultiExtruderCompatibleSliceHeights  = 39,
        /// <summary>
        /// Extruder 3 uses 40 to 43 and extruder 4 uses 44 to 47, four codes each, so a fifth
        /// extruder would need new codes appended at the end.
        /// </summary>
        MultiExtruderMaterial3Material       = 40,
        MultiExtruderMaterial3MaterialColor  = 41,
        MultiExtruderMaterial3SliceHeight    = 42,
        MultiExtruderMaterial3Support        = 43,
        MultiExtruderMaterial4Material       = 44,
        MultiExtruderMaterial4MaterialColor  = 45,
        MultiExtruderMaterial4SliceHeight    = 46,
        MultiExtruderMaterial4Support        = 47,
        ModelDescriptiveTip                  = 48,
        OvenTempOffset                       = 49,
        ModelTipTemperatureOffset            = 50,
        SupportTipTemperatureOffset          = 51,
        DoUnifyingContour                    = 52,
        PartBaseLayers                       = 53,
        ExtendedBaseLayers                   = 54,
        TowerBaseLayers                      = 55,
        MainMaterialZShrink                  = 56,
        PurgePartSupportHeight               = 57,
        PartPrefContourWidth                 = 58,
        SupportPerfType                      = 59,
        PerforationHeight                    = 60,
        PerforateNumLayers                   = 61,
        /// <summary>
        /// Matches ICmbInfo.Confidential.
        /// </summary>
        CmbConfidentialFlag                  = 62,
        CoatReadyMode                        = 63,
        PartFillStyle                        = 64,
        MainPartContourDepthCount            = 65,
        AltSupportSparseRasterAir            = 66,
        AltSupportSupportAir                 = 67,
        SupFacePerimeter                     = 68,
        AltSupportSupfacePerimGap            = 69,
        PartExposedStyle                     = 70,
        MainPartVisibleSurfaceInternalRasters = 71,
        MainPartVisibleSurfaceRasters        = 72,
        MainPartVisibleSurfIntRasterAirGap   = 73,
        MainPartVisibleSurfRasterAirGap      = 74,
        MainPartVisibleSurfContourCount      = 75,
        MainPartVisibleSurfCRAirGap          = 76,
        DoExposedBottom                      = 77,
        MainPartVisibleSurfBottomRasters     = 78,
        MainPartVisibleSurfBottomRasterAirGap = 79,
        MainPartVisibleSurfBottomCRAirGap    = 80,
        CmbTrimVRJogMoves                    = 81,
        DefBeadModeSequence                  = 82,
        ChainContours                        = 83,
        MainPartInteriorContourSeamPlacement = 84,
        UseDefBeadModeSequence               = 85,
        SeamPlacement                        = 86,
        SeamRefPoint                         = 87,
        UseRastersInSameDirection            = 88,
        PartSparseSolidLayers                = 89,
        PartInteriorDepthCount               = 90,
        MainPartRasterWidth                  = 91,
        MainPartCRAirGap                     = 92,
        MainPartCCAir                        = 93,
        MainPartRasterAir                    = 94
    } /* enum ParameterCategory */

} /* namespace Telnedex.Model */
