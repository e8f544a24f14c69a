/*
 * Gives the enum identifier of a support type as its string value.
 */
using System;

namespace Telnedex
{
    public static class SupportTypesExtensions
    {
        public static string Value(this SupportTypes type) => Enum.GetName(typeof(SupportTypes), type);

    }
}
