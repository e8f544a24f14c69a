using System.Threading.Tasks;

namespace Peldenor.Types.Interfaces {
   /// <summary>
   /// The attribute binds this interface to the ToolpathControl class by name. Several members
   /// below are described as deprecated but are still in the interface, so implementers must keep
   /// supplying them.
   /// </summary>
   [PeldenorInterface("ToolpathControl")]
   public interface IToolpathControl : IParameterClass {

      /// <summary>
      /// A: Connect To Remnant Fill
      /// When false, each contour is only connected to points that are part of the same closed contour.  Meanwhile, the region
      /// fills are connected to each other, resulting in more isolated perimeters and a more thoroughly connected interior.
      /// 
      /// When this setting is true, which is the default value, each contour or remnant fill is connected to every other contour
      /// and remnant fill.
      /// </summary>
      bool CmbConnectRemnant {get;}

      /// <summary>
      /// B: Trim VR Jog Moves
      /// </summary>
      /// <remarks>
      /// Deprecated, but still in the LSF interface.
      /// </remarks>
      bool CmbTrimVRJogMoves { get; }

      /// <summary>
      /// C: Connect Contours
      /// True, if the contour hatch generation algorithm performs connections at contour
      /// points instead of at concepual contour centers.
      /// 
      /// Deprecated, and no longer exists in the LSF interface.
      /// </summary>
      bool LinkedContours { get; }

      /// <summary>
      /// D: Parallel Part Rasters
      /// True, if part rasters in a given Z level are parallel vs independent.
      /// </summary>
      bool ParallelPartRasters { get; }

      /// <summary>
      /// E: External Outer Contour Offset
      /// (Deprecated) Amount that linked contours are offset when filled (positive and negative).
      /// </summary>
      double LinkedContoursExternalGap {get;}

      /// <summary>
      /// F: Internal Contour Offset
      /// (Deprecated) Amount that inner contours are offset to speed up filling process. Buildup of heat at reversals.
      /// If this number is zero, no offsetting is done for inner contours (positive and negative). Affect only the use of
      /// linked contours.
      /// </summary>
      double LinkedContoursInternalGap {get;}

      /// <summary>
      /// G: LongOffsetToolpath
      /// </summary>
      bool LongOffsetToolpath { get; }

      /// <summary>
      /// H: PartExposedStyle
      /// </summary>
      ExposedStyle PartExposedStyle { get; }

      /// <summary>
      /// (obsolete)
      /// I: PartFillStyle
      /// </summary>
      FillStyle PartFillStyle { get; }

      /// <summary>
      /// J: PartInteriorDepthCount
      /// </summary>
      /// <remarks>
      /// Deprecated in LSF. No longer used.
      /// 
      /// There are tests that really should be added for this implementation. It is quite
      /// complex and unpredictable (meaning that we don't know how it works).  Obviously, this predates
      /// the use of arcs internal to the raster fill. 
      /// </remarks>
      int PartInteriorDepthCount { get; }

      /// <summary>
      /// K: UseLegacyRemnantFill
      /// Other fill techniques: False, fill using super parallel sweeps and many joints ; True, fill section with contours.
      /// </summary>
      bool UseLegacyRemnantFill { get; }

      /// <summary>
      /// L: Use Parallel{part rasters | flood fills}
      /// False, if the flood fills are perpendicular to the part raster angle; True, if the flood fills are in the 
      /// same direction as the the part raster angle.
      /// </summary>
      bool UseParallelPartRasters { get; }

      /// <summary>
      /// M: RemnantFillType
      /// Removed because VRHatch was removed in LSF.  No longer needed.
      /// </summary>
      RemnantFillType RemnantFill { get; }

      /// <summary>
      /// N: PartNXCap
      /// This value specifies the maximum number of X vectors that any part should contain. A part exceeding this value will cause a warning.
      /// </summary>
      int NPartXCap { get; }

      /// <summary>
      /// O: Visible surface detection. When both switches are set to true, the visible surface detection algorithm is fully enabled.
      /// </summary>
      bool VisibleSurfaceTopDetection { get; }

      /// <summary>
      /// P: Visible surface detection. When both switches are set to true, the visible surface detection algorithm is fully enabled.
      /// </summary>
      bool VisibleSurfaceBottomDetection { get; }
   }
}
