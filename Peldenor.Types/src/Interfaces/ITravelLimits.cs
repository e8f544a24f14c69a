namespace Peldenor.Types.Interfaces {
   /// <summary>
   /// The attribute binds this interface to the TravelLimits class by name. Each member is a
   /// length, and a path, raster or vertex spacing below its minimum is filtered out.
   /// </summary>
   [PeldenorInterface("TravelLimits")]
   public interface ITravelLimits : IParameterClass {
      /// <summary>
      /// A: AirTravelMin
      /// Minimum travel between vectors before retraction is allowed.
      /// </summary>
      double MinAirTravel {get;}

      /// <summary>
      /// B: Max Bridging Distance
      /// The maximum amount between contours that will be bridged together via planar bridging. If TravelTimeLimit is not ≠ 0,
      /// then MaxBridgingDistance is used. Otherwise, TravelTimeLimit is used instead.
      /// </summary>
      double MaxBridgingDistance {get;}

      /// <summary>
      /// C: SeamControlOffset
      /// </summary>
      double SeamControlOffset {get;}

      /// <summary>
      /// D: ToolpathMinimumLength
      /// A contour is not filled, if is shorter than this.
      /// </summary>
      double MinPathLength {get;}

      /// <summary>
      /// E: FaceRasterMinLength
      /// A raster is not filled if is shorter than this.
      /// </summary>
      double MinRasterLength {get;}

      /// <summary>
      /// F: VertexFilterDistance
      /// </summary>
      double MinVertexDistance { get;}

      /// <summary>
      /// G: ShortToolpathMax
      /// The longest Toolpath that will be filled with scan order reversed.
      /// </summary>
      double MaxShortToolpathLength {get;}
   }
}
