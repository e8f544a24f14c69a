/*
 * Gives the enum identifier of a support base mode as its string value.
 */
using System;

namespace Telnedex
{
    public static class SupportBaseModeOptionsExtensions
    {
        public static string Value(this SupportBaseModeOptions type) => Enum.GetName(typeof(SupportBaseModeOptions), type);

    }
}
