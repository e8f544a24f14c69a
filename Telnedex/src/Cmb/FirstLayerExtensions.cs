/*
 * Converts FirstLayer values to display names and enum names, and parses text back into a
 * FirstLayer.
 */
using System;

namespace Telnedex.Cmb
{
  public static class FirstLayerExtensions
  {
    public static string Name( this FirstLayer type )
    {
      switch(type)
      {
        case FirstLayer.model:
          return "Model";

        // Every value other than model, including both, is shown as "Support".
        default:
          return "Support";
      }
    }

    public static string Value( this FirstLayer type )
    {
      return Enum.GetName( typeof( FirstLayer ), type );
    }

    public static FirstLayer? ToFirstLayer( string firstLayer )
    {
      if( string.IsNullOrEmpty( firstLayer ) )
        return null;

      FirstLayer layer;
      // The text is lower-cased before a case-sensitive parse, so "Model" and "MODEL" both map to
      // FirstLayer.model. Text that does not parse gives null.
      if ( Enum.TryParse<FirstLayer>( firstLayer.ToLowerInvariant(), out layer ) )
        return layer;
      return null;
    }
  }
}
