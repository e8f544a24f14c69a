using System;
using System.Collections.Generic;

namespace Peldenor.Types.Interfaces {
   /// <summary>
   /// The attribute binds this interface to the SupportStyleOptions class by name.
   /// </summary>
   [PeldenorInterface("SupportStyleOptions")]
   public interface ISupportStyleOptions : IParameterOptionsClass<SupportType, ISupportFillStyle>, IParameterChoicesClass {
      /// <summary>
      /// Type of support to be generated when Generate support is selected.
      /// A: Reduced quality support with perforations - used only for machines with multiple dosing 
      /// sources to increase solidification speed.
      /// B: Default recommended support type (all present machines)
      /// C: Similar to Sparse but with no error sweeps.
      /// D: Low quality support used in areas of the part with high amount of support material
      /// </summary>
      SupportType Default { get; }

      /// <summary>
      /// AvailableOptions returns a mutable List, so a caller holding it can change the set of
      /// offered support types.
      /// </summary>
      List<SupportType> AvailableOptions { get; }

      /// <summary>
      /// A: Reduced quality support with perforations - used only for machines with multiple dosing 
      /// sources to increase solidification speed.
      /// </summary>
      ISupportFillStyle Convex { get; }

      /// <summary>
      /// B: Default recommended support type (all present machines)
      /// </summary>
      ISupportFillStyle Sparse { get; }

      /// <summary>
      /// C: Similar to Sparse but with no error sweeps.
      /// </summary>
      ISupportFillStyle Basic { get; }

      /// <summary>
      /// D: Low quality support used in areas of the part with high amount of support material
      /// </summary>
      ISupportFillStyle Surround { get; }

      /// <summary>
      /// E: Support for building flat parts on top of the platform.
      /// </summary>
      ISupportFillStyle Breakaway { get; }
   }
}
