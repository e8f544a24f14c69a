namespace Peldenor.Types.Interfaces {
   /// <summary>
   /// The attribute binds this interface to the Toolpath class by name. Raster, AirGap and Contour
   /// are nested parameter objects, not scalar values.
   /// </summary>
   [PeldenorInterface("Toolpath")]
   public interface IToolpath : IParameterClass {

      /// <summary>
      /// A: Toolpath Algorithm
      /// </summary>
      ToolpathAlgorithm Algorithm { get; }

      /// <summary>
      /// B: PartRasters
      /// </summary>
      IRaster Raster { get; }

      /// <summary>
      /// D: SupportRasters
      /// </summary>
      bool GenerateSupport { get; }

      /// <summary>
      /// F: Air Gap
      /// </summary>
      IAirGap AirGap { get; }

      /// <summary>
      /// G: Contour Options
      /// </summary>
      IContourOptions Contour { get; }

      /// <summary>
      /// H: Base Style
      /// </summary>
      bool GenerateBase { get; }

      /// <summary>
      /// I: Pattern Cycle
      /// </summary>
      int PatternCycle { get; }
   }
}
