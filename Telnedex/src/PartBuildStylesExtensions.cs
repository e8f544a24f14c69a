/*
 * Parses part build style names case-insensitively into the enum and maps them back to the
 * canonical identifier. The alias table holds every enum identifier in lowercase plus two extra
 * aliases. It is built eagerly when the class is first used. Unknown names are logged as errors
 * and give null.
 */
using System;
using System.Collections.Generic;
using NLog;

namespace Telnedex
{
    public static class PartBuildStylesExtensions
    {
        static readonly Logger Log = LogManager.GetLogger(" PartBuildStyles");

        static Dictionary<string, PartBuildStyles> CreateAliases()
        {
            var dict = new Dictionary<string, PartBuildStyles>();
            foreach (PartBuildStyles val in Enum.GetValues(typeof(PartBuildStyles)))
            {
                dict[val.Name().ToLowerInvariant()] = val;
            }
            // These are set after the loop, so they win over any identifier with the same
            // lowercase spelling.
            dict["allmodel"] = PartBuildStyles.draftAll;
            dict["none"] = PartBuildStyles.normal;

            return dict;
        }

        public static string Name(this PartBuildStyles type) => Enum.GetName(typeof(PartBuildStyles), type);

        public static string Value(this PartBuildStyles type) => Enum.GetName(typeof(PartBuildStyles), type);

        static readonly Dictionary<string, PartBuildStyles> Aliases = CreateAliases();

        public static PartBuildStyles? ToBuildStyle(string partBuildStyle)
        {
            if (String.IsNullOrEmpty(partBuildStyle))
            {
                return null;
            }
            if (Aliases.TryGetValue(partBuildStyle.ToLowerInvariant(), out PartBuildStyles pStyle))
            {
                return pStyle;
            }

            Log.Error("Discovered unknown part build style:" + partBuildStyle);
            return null;
        }

        /// <summary>
        /// Example: "ALLMODEL" lowercases to "allmodel", parses to draftAll and returns "draftAll".
        /// Null, empty or unknown input returns null.
        /// </summary>
        public static string Map(string partBuildStyle)
        {
            PartBuildStyles? pStyle = ToBuildStyle(partBuildStyle);
            if (pStyle != null)
            {
                return pStyle.Value.Value();
            }

            return null;
        }
    }
}
