using System.Linq;

namespace Peldenor.Types.Interfaces {
   /// <summary>
   /// The attribute binds this interface to the Tolerance class by name.
   /// </summary>
   [PeldenorInterface("Tolerance")]
   public interface ITolerance : IParameterClass {
      /// <summary>
      /// A: Open Curve Error
      /// Distance between a sweep's trailing curve endpoint and proceeding curve first point along
      /// Z axis.
      /// </summary>
      /// <remarks>
      /// Marked obsolete on 2015-06-04 by Peldenor release v19.6. This value is deserialized from v15 .ostyle files.
      /// </remarks>
      double OpenCurveMergeTol {get;}

      /// <summary>
      /// B: Maximum Miss Distance
      /// This value controls the maximum chordal deviation for polyline swing and adaptive tessellations.
      /// Also used during filter and snap operations.
      /// </summary>
      double ChordalDeviationTol {get;}

      /// <summary>
      /// C: Tolerance Overlap
      /// unused
      /// </summary>
      double InterRegionGap {get;}

      /// <summary>
      /// D: Minimium Contour Size
      /// This controls the maximum chordal deviation for tessellation of single arcs.
      /// </summary>
      double PartFitTol {get;}

      /// <summary>
      /// E: Basic Support Tolerance
      /// Downselects basicsupport section levels.
      /// </summary>
      double SliceFitTol { get;}
   }
}
