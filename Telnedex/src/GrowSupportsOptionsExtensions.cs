/*
 * Gives the string form of a grow-supports option and names smallgrow as the default by its
 * identifier.
 */
using System;

namespace Telnedex
{
    public static class GrowSupportsOptionsExtensions
    {
        public const string GROW_SUPPORTS_DEFAULT = nameof(GrowSupportsOptions.smallgrow);

        public static string Value(this GrowSupportsOptions type) => Enum.GetName(typeof(GrowSupportsOptions), type);
    }
}
