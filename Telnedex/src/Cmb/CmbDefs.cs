/*
 * Describes one CMB file as get-only properties: status through InfoStatus, IsValid, ErrCode and
 * DiagnosticInfo, then build metadata, estimates and volumes, and contour data in several shapes.
 * No member has a setter, so nothing can be assigned through ICmbInfo, though array-valued
 * properties such as FootprintBbox still hand out arrays. SlicerType sits beside it as a two-value
 * enum with alias names.
 */
using System;
using System.Drawing;
using Telnedex.Enumerations;
using Telnedex.Model;

namespace Telnedex.Cmb {
    public interface ICmbInfo {
        string FileName { get; }
        CmbInfoStatus InfoStatus { get; }
        bool IsValid { get; }
        int ErrCode { get; }
        Telnedex.Model.DiagnosticInfo DiagnosticInfo { get; }
        string PackString { get; }
        string Comment { get; }
        Telnedex.Model.PrinterType MachineType { get; }
        string PartMaterial { get; }
        string PartTip { get; }
        string SupportMaterial { get; }
        string SupportTip { get; }
        string BuildVersion { get; }
        string BuildMode { get; }
        double SliceHeight { get; }
        string AdaptiveSliceOption { get; }
        int MajorVersion { get; }
        int MinorVersion { get; }
        double TimeEstimate { get; }
        double PartVolume { get; }
        double SupportVolume { get; }
        Telnedex.Model.BoundingBox BoundingBox { get; }
        int NumLayers { get; }
        string PartBuildStyle { get; }
        string Guid { get; }
        string PartTipLabel { get; }
        string SupportTipLabel { get; }
        int Confidential { get; }
        string Color { get; }

        /// <summary>
        /// Shrink and shift each come as three separate per-axis doubles, X, Y and Z, rather than
        /// as one vector value.
        /// </summary>
        double XShrink { get; }
        double YShrink { get; }
        double ZShrink { get; }

        double XShift { get; }
        double YShift { get; }
        double ZShift { get; }
        int NumContour { get; }
        int NumPts { get; }
        int TowerType { get; }
        CmbContours Contours { get; }
        /// <summary>
        /// FootprintBbox is a rectangular double array and ContourPts a jagged array whose entries
        /// are each a 2D float array; no sizes are fixed here, so read them with GetLength.
        /// </summary>
        double[,] FootprintBbox { get; }
        int[] ContourCounts { get; }
        float[][,] ContourPts { get; }
        bool CmbLock { get; }
        bool HasVarWidth { get; }

        string UserName { get; }
        string ControllerVersion { get; }
        string ModelerSerialNumber { get; }
        float OvenTempOffset { get; }
        float TimeEstExtrusion { get; }
        float TimeEstGlueless { get; }
        float TimeEstSwap { get; }
        float UserDefinedFloat1 { get; }
        float UserDefinedFloat2 { get; }
        float UserDefinedFloat3 { get; }
        int TopMaterialChangeLayer { get; }
        int UserDefinedInt1 { get; }
        int UserDefinedInt2 { get; }
        int UserDefinedInt3 { get; }
        string UserDefinedString1 { get; }
        string UserDefinedString2 { get; }
        string UserDefinedString3 { get; }

        float cadBodyVolume { get; }
        float nonCADBodyVolume { get; }

        FloatArray SliceHeights { get; }

        FloatArray ExtruderVolumes { get; }
        System.Collections.Generic.List<ExtruderInfo> Extruders { get; }

    } /* ICmbInfo */

    /// <summary>
    /// Only two values exist: Adaptive equals slicerAdaptive (1) and BuildTray equals slicerConst
    /// (0), so default(SlicerType) is slicerConst and a switch can list only one name per value.
    /// </summary>
    public enum SlicerType {
        slicerConst = 0,
        slicerAdaptive = 1,
        Adaptive = slicerAdaptive,
        BuildTray = slicerConst
    };

} /* namespace Telnedex.Cmb */
