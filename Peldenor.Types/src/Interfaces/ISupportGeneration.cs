using System;
using System.Linq;

namespace Peldenor.Types.Interfaces {
   /// <summary>
   /// The attribute ties this interface to the SupportGeneration parameter class by name.
   /// </summary>
   [PeldenorInterface("SupportGeneration")]
   public interface ISupportGeneration : IParameterClass {
      /// <summary>
      /// [Peldenor Level] Support type (SolidBasic, SolidSparse, Convex, Surround). Describes the type of support to be generated 
      /// if Generate performance is True.
      /// (See SliceType class description for additional details.)
      /// </summary>
      /// <remarks>
      /// SupportGeneration.Mode is actually a derived parameter.  Look for [Derived] in the code.
      /// SupportGeneration.Mode serializes to/from the ostyle system directly.
      /// </remarks>
      SupportType Mode {
         // Mode has only a getter because it is derived from other settings, so it cannot be
         // assigned through this interface even though it is written to and read from style files.
         get;
      }

      /// <summary>
      /// J: Top Face Offset
      /// Offset between support top face and nearest part. Use to avoid recoat and groove issues when new material lands on
      /// part. Used as a minimum. Default 
      /// </summary>
      double SupportOffset {
         // SupportOffset acts as a lower bound on the gap above the support top face, so a value
         // computed from other settings is never allowed to fall below it.
         get;
      }

      /// <summary>
      /// A: Sparse Basic Fill
      /// True, for Basic support type only. Use a sparse contour fill for basic supports.
      /// </summary>
      bool BasicSparseFillFlag {
         get;
      }

      /// <summary>
      /// C: Extend above Sparse
      /// True, if the support volume extends from BybaseZ to ZToMinimumDistance above the sparse support.
      /// </summary>
      /// <remarks>we now call this BottomAugmentZ</remarks>
      bool BottomOversize {
         get;
      }

      /// <summary>
      /// G: Convex Tilt Angle
      /// Angle (deg) of the hull planes. Set to 35 degs early in development.
      /// </summary>
      double CvxAngle {
         get;
      }

      /// <summary>
      /// H: Convex Sparse Contour Length
      /// Lenght (cm) of the convex support segments. Set to 0.5 early in develelopment.
      /// </summary>
      double CvxLength {
         get;
      }

      /// <summary>
      /// K: Replace Basic Fill with Bounding Box
      /// True, if the support surface (for support type Basic or Sparse) is replaced by the bounding box.
      /// </summary>
      /// <remarks>
      /// This flag is generally only used for DEBUG purposes.
      /// </remarks>
      bool DoBBoxReplace {
         get;
      }

      /// <summary>
      /// L: Sparse Bridging
      /// True, if SparseTo take logs and clip the support shadow to get bridged areas.
      /// </summary>
      bool DoBridgeSparse {
         get;
      }

      /// <summary>
      /// M: Classify Support
      /// True, if build division instructs SparseTo do classification.
      /// </summary>
      /// <remarks>we no longer raise this for LSF</remarks>
      /// <remarks>we now use reading age to decide whether or not to re-classify.  
      /// Regardless of reading age, we will re-classify if we change slice levels or clear contours or perform a 
      /// Begin self-support or a Begin solid fill.</remarks>
      bool DoClassify {
         get;
      }

      /// <summary>
      /// N: Manual Convexify
      /// True, if hull-like support shapes are created manually when classifying.
      /// </summary>
      bool DoConvexify {
         get;
      }

      /// <summary>
      /// O: Cylindrical SMART
      /// True, if sparse support ignores contour classification and fills with vertical cylinders.
      /// </summary>
      bool DoCylindricalSMART {
         get;
      }

      /// <summary>
      /// DoFillFitOffset has no summary, so its meaning is defined only by whatever reads it.
      /// </summary>
      bool DoFillFitOffset {
         get;
      }

      /// <summary>
      /// Q: Exercise First Contour
      /// True, if the outermost (first) determining contour of SpareTo takes a pass (simplify and regeneration into contours).
      /// </summary>
      bool DoFirstContourWidth {
         get;
      }

      /// <summary>
      /// R: Grow Sparse Contours
      /// True, if SparseTo offsets contours based on sparse grow mode.
      /// </summary>
      bool DoGrowMergeShrink {
         get;
      }

      /// <summary>
      /// S: Make Minimum Wall Face
      /// True, if bottom/top of support is offset by min feature size.
      /// </summary>
      bool DoMinWallFace {
         get;
      }

      /// <summary>
      /// U: Support Perf Type
      /// 0 Perf planes and contours mode, 1 perf planes only mode, 2 perf contours only mode, 3 perf no resolid description (for Test model section decomposition).
      /// </summary>
      PerforateType SupportPerfType {
         // SupportPerfType takes the modes 0 to 3 listed in the summary, and a value outside that
         // list has no meaning in this contract.
         get;
      }

      /// <summary>
      /// V: Use Perimeter as Grow Limit
      /// True, if the part perimeter is used as sparse grow limit, rather than the extended bounding box.
      /// </summary>
      bool DoPerimeterAlt {
         get;
      }

      /// <summary>
      /// W: Simplify Ligaments
      /// True, if SparseTo does simplification of outer contours.
      /// </summary>
      bool DoSimplify {
         get;
      }

      /// <summary>
      /// X: Exercise Sparse Support
      /// True, if Sparse support are regenerated using SparseTo fills algorithm.
      /// </summary>
      bool DoSMARTSupports {
         get;
      }

      /// <summary>
      /// Y: Rotate CCW Sparse Contours
      /// True, if the first contour of sparse contours is rotated coutnerclockwise during filling.
      /// </summary>
      bool DoSmooth {
         get;
      }

      /// <summary>
      /// Z: Build Two Sided Support
      /// True, if support has two non-parallel support faces and is significantly thicker than faceoffset.
      /// </summary>
      bool DoTwoSupportFaces {
         get;
      }

      /// <summary>
      /// AA: Do Surround Supports
      /// True, if build division subdivides sparse support into parts with different surround
      /// allowances, based on a scalar field.
      /// </summary>
      bool DoSurround {
         get;
      }

      /// <summary>
      /// AB: Trim to Container
      /// True, if the support returned to the user is the intersection of the support and a container shape.
      /// </summary>
      bool DoTrimToContainer {
         get;
      }

      /// <summary>
      /// AC: Logically OR the Limit Faces
      /// True, if sparse support is forced to have some bottom and top material overlap.
      /// </summary>
      bool DoubleFace {
         get;
      }

      /// <summary>
      /// AD: Regenerete Sparse Supports
      /// True, If sparse support algorithm is applied to sparse supports
      /// </summary>
      bool ExtraAging {
         get;
      }

      /// <summary>
      /// AE: Z Gap
      /// Gap between part and support in the Z direction.
      /// </summary>
      double FaceOffset {
         get;
      }

      /// <summary>
      /// AF: Clip COntours at Limit Faces
      /// True, some sloped/arch-like contours are truncated at top and bottom faces.
      /// </summary>
      bool FilterClip {
         get;
      }

      /// <summary>
      /// AG: Additional Grow Amount for GrowAll Mode
      /// Used prior to 7.8.17. Not used now.
      /// </summary>
      double GrowAllGrowAmount {
         // GrowAllGrowAmount is kept so that stored settings still map onto a member, even though
         // the summary marks it as unused.
         get;
      }

      /// <summary>
      /// AH: Off Part Grow Amount X Energy/Hatch Spacing
      /// Amount that contour are offset for sparse support (interior) beads. Expressed as a horizontal distance (cm),
      /// SparseTo will use the default energy and hatch spacing to convert to offset amount.
      /// </summary>
      /// <remarks>
      /// We call this 'support path bead overlap amount'.
      /// </remarks>
      double GrowAmount {
         // GrowAmount, GrowLimit, GrowMergeOffset and GrowthLimit are horizontal distances in cm,
         // and the energy and hatch spacing convert them to offsets, so changing the unit here
         // changes every offset.
         get;
      }

      /// <summary>
      /// AI: On-Part Grow Limit X Energy/Hatch Spacing
      /// Amount that sparse support (interior) contours are prevented from growing. Expressed as a horizontal distance
      /// (cm), SparseTo will use the default energy and hatch spacing to convert to the applicable on-part grow limit amount.
      /// </summary>
      double GrowLimit {
         get;
      }

      /// <summary>
      /// AJ: Off Part Grow Amount X Energy/Hatch Spacing
      /// Merge area for GrowAll classification. Expressed as a horizontal distance (cm), SparseTo will use the default
      /// energy and hatch spacing to convert to the applicable grow amount.
      /// </summary>
      double GrowMergeOffset {
         get;
      }

      /// <summary>
      /// AK: Support Grow Mode
      /// Indicates the grow mode to use in support contour classification. 
      /// </summary>
      SupportGrowMode GrowMode {
         get;
      }

      /// <summary>
      /// AL: Off-Part Grow Limit X Energy/Hatch Spacing
      /// Amount that sparse support (interior) contours are prevented from growing off-part. Expressed as a horizontal
      /// distance (cm), SparseTo will use the default energy and hatch spacing to convert to the applicable off-part grow
      /// limit amount.
      /// </summary>
      double GrowthLimit {
         get;
      }

      /// <summary>
      /// AM: Grind Cylinders to Fill
      /// Unused.
      /// </summary>
      bool InversePerforate {
         // InversePerforate, PartOversize and PerforateMinArea are marked unused but remain part
         // of the interface, so removing them breaks every implementer and any mapping from stored
         // settings.
         get;
      }

      /// <summary>
      /// AN: Is Containment On
      /// True, if the support container is active.
      /// </summary>
      bool IsContainmentOn {
         get;
      }

      /// <summary>
      /// AO: Minimum Air Hole
      /// Minimum perforation width. Prevents overhangs fromn being closed up when construction layer.
      /// </summary>
      double MinAirHole {
         get;
      }

      /// <summary>
      /// AP: Generate on Model
      /// True, if supports are generated via 'Bulid' key responses from build division.
      /// Note that supports can also be generated via backdoor keys.
      /// </summary>
      bool ModelSupportFlag {
         get;
      }

      /// <summary>
      /// AQ: Sparse Part Offset
      /// Distance between part and sparse support, when SparseOffset or MinToleranceOffset support shape modes are active.
      /// </summary>
      double MoveStart {
         get;
      }

      /// <summary>
      /// AR: Part Face Offset
      /// Gap between a part and support in the Z direction (not the horizontal direction).
      /// </summary>
      double PartFaceOffset {
         get;
      }

      /// <summary>
      /// AS: Basic Part Offset
      /// Amount that basic support surface ribbons are offset.
      /// </summary>
      double PartOffset {
         get;
      }

      /// <summary>
      /// AT: Oversize Size
      /// Unused.
      /// </summary>
      double PartOversize {
         get;
      }

      /// <summary>
      /// AU: Use Default SelfSupport Angle inside Sparse
      /// True, if default angle is used for self-support rather than a cutoff angle.
      /// </summary>
      bool PartSupportSpacingFlag {
         get;
      }

      /// <summary>
      /// AV: Height Between Perforations
      /// Amount that sparse supports are perforated.  We recommend a distance of about 3mm plus FaceOffset.
      /// </summary>
      double PerforateHeight {
         get;
      }

      /// <summary>
      /// AW: Perforateable Feature Min Area
      /// Unused. This is not really an interesting slider in any case.
      /// </summary>
      double PerforateMinArea {
         get;
      }

      /// <summary>
      /// AX: Fill Z Above Outermost Contour
      /// True, if the outermkost contour of sparse contours is regenerated with the contour points of the next line. This
      /// parameter is used to improve contour classification.
      /// </summary>
      int PerforateNLayers {
         // PerforateNLayers is an int even though its summary reads like a flag, so callers must
         // treat it as a count.
         get;
      }

      /// <summary>
      /// AY: Remove Holes
      /// True, if some (but not all) sparse support contour holes are removed, when classifying.
      /// </summary>
      bool RemoveHoles {
         get;
      }

      /// <summary>
      /// AZ: Remove Slivers
      /// True, if sparse support contours are filtered to eliminate slivers.
      /// </summary>
      bool RemoveSlivers {
         get;
      }

      /// <summary>
      /// BA: Restrict Convexify
      /// True, if self-supported sparse support supports are only convexified slightly.
      /// </summary>
      bool RestrictConvexify {
         get;
      }

      /// <summary>
      /// BB: Restrict Perf
      /// True, if support perforation allows a minimum area air hole to be made
      /// even in cases where sufficient air is vertically accesible.
      /// </summary>
      bool RestrictPerf {
         get;
      }

      /// <summary>
      /// BC: Reuse SLC Shadow
      /// True, if the support part Z used to extract Shadow comes from reading or solid from slice files rather than from a backdoor.
      /// </summary>
      bool ReuseShadow {
         get;
      }

      /// <summary>
      /// D: Support Shapes Gap
      /// Gap between two adjacent support shapes.
      /// </summary>
      double SupportFaceOffset {
         get;
      }

      /// <summary>
      /// E: Support Bottom Face
      /// True, if bottom face of support is generated.
      /// </summary>
      bool SupportBottom {
         get;
      }

      /// <summary>
      /// F: Support Top Face
      /// True, if top face of support is generated.
      /// </summary>
      bool SupportTop {
         get;
      }

      /// <summary>
      /// BE: Sparse Raster Count
      /// Width of a single track of flow fill (cm) used when filling sparse support. Set to 0.152 for ACES2 early in development.
      /// </summary>
      double SurroundGap {
         get;
      }

      /// <summary>
      /// BF: Minimum Age for Re-Contour Fill
      /// Number of levels of self supported material before reclassifying contours. The lower the more change when new
      /// cross-sections are solidified. A value of 4 is strongly recommended to balance quality and build time.
      /// </summary>
      int SparseAge {
         // SparseAge counts levels, so a lower value reclassifies more often; the summary
         // recommends 4.
         get;
      }

      /// <summary>
      /// BG: Self-Support Angle
      /// Maximum angle for a part scan vector and the part Z (degrees). Generally should start at 45 and change to some smaller
      /// angle like 20 on parts with deep aspects and horizontal surfaces.
      /// </summary>
      double SelfSupportAngle {
         get;
      }

      /// <summary>
      /// BH: Minimum Contour Area for Basic Section
      /// Contours smaller than this are removed from basic supports.
      /// </summary>
      double SmallArea {
         get;
      }

      /// <summary>
      /// BI: Use Small Area Filter for Basic Fills
      /// True, if a very small area contour filter is applied when filling basic sections.
      /// This can be used to avoid filling small holes in basic support section.
      /// </summary>
      bool SmallLarge {
         get;
      }

      /// <summary>
      /// BJ: Support Large Vector Resolution
      /// True, If the support scanning the large vector hatch spacing is used to speed things up.
      /// </summary>
      bool SparseLarge {
         get;
      }

      /// <summary>
      /// BK: Point Doubler
      /// The count of total to end point repetition for normal vectors.
      /// </summary>
      double SurroundDepth {
         // SurroundDepth is a double even though it is described as a repetition count.
         get;
      }

      /// <summary>
      /// BL: Support Part Surround
      /// True, if SparseTo offsets material from nearby parts.
      /// </summary>
      bool SurroundPart {
         get;
      }
   }
}
