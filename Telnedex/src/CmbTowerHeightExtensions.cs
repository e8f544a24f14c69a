/*
 * Converts tower type and tower height values to and from display names. Lookups lowercase the
 * input with the invariant culture and search dictionaries whose keys were lowercased the same
 * way. Matching therefore ignores case but not spacing, and unknown, null or empty names give null
 * rather than an exception. Both dictionaries are built once, on first lookup, through thread-safe
 * Lazy fields. Name turns a height back into a display name that HeightFromName accepts, while
 * Value gives the bare enum identifier.
 */
using System;
using System.Collections.Generic;
using Telnedex.Model;

namespace Telnedex
{
    public static class CmbTowerHeightExtensions
    {
        const string None = "None";
        const string Purge = "Purge";
        const string Sacrificial = "Sacrificial";
        const string SupportTop = "Support Top";
        const string FullHeight = "Full Height";
        const string LastSwap = "Last Swap";

        /// <summary>
        /// Keys are the lowercased display names of the three tower types. The height constants
        /// have no entry here, so TypeFromName gives null for them.
        /// </summary>
        static Dictionary<string, CmbTowerType> InitTypeMapping() => new Dictionary<string, CmbTowerType>
            { {None.ToLowerInvariant(), CmbTowerType.None}, {Purge.ToLowerInvariant(), CmbTowerType.Purge}, {Sacrificial.ToLowerInvariant(), CmbTowerType.Sacrificial} };

        /// <summary>
        /// The displayed name "Support Top" parses to LastSwap, and so does "Last Swap", the name
        /// LastSwap prints as, so a round trip through Name comes back.
        /// </summary>
        static Dictionary<string, CmbTowerHeight> InitHeightMapping() => new Dictionary<string, CmbTowerHeight>
        {
            { None.ToLowerInvariant(), CmbTowerHeight.None }, { SupportTop.ToLowerInvariant(), CmbTowerHeight.LastSwap }, { LastSwap.ToLowerInvariant(), CmbTowerHeight.LastSwap }, { FullHeight.ToLowerInvariant(), CmbTowerHeight.Full }
        };

        public static CmbTowerType? TypeFromName(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                return null;
            }

            if (TypeMapping.Value.TryGetValue(name.ToLowerInvariant(), out CmbTowerType tType))
            {
                return tType;
            }

            return null;
        }

        /// <summary>
        /// Example: "FULL HEIGHT" lowercases to "full height" and gives Full. "Full", the
        /// identifier Value returns, is not a key and gives null.
        /// </summary>
        public static CmbTowerHeight? HeightFromName(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                return null;
            }

            if (HeightMapping.Value.TryGetValue(name.ToLowerInvariant(), out CmbTowerHeight tHeight))
            {
                return tHeight;
            }

            return null;
        }

        /// <summary>
        /// Any value without a case here prints as "None", including an integer cast to the enum.
        /// </summary>
        public static string Name(this CmbTowerHeight type)
        {
            switch (type)
            {
                case CmbTowerHeight.None:
                    return None;
                case CmbTowerHeight.LastSwap:
                    return LastSwap;
                case CmbTowerHeight.Full:
                    return FullHeight;
                default:
                    return None;
            }
        }

        /// <summary>
        /// Returns the enum identifier, e.g. "Full" where Name gives "Full Height".
        /// </summary>
        public static string Value(this CmbTowerHeight type) => Enum.GetName(typeof(CmbTowerHeight), type);

        /// <summary>
        /// ExecutionAndPublication runs the builder only once, even when several threads race on
        /// first access.
        /// </summary>
        static readonly Lazy<Dictionary<string, CmbTowerType>> TypeMapping = new Lazy<Dictionary<string, CmbTowerType>>(InitTypeMapping, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

        static readonly Lazy<Dictionary<string, CmbTowerHeight>> HeightMapping = new Lazy<Dictionary<string, CmbTowerHeight>>(InitHeightMapping, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

    }
}
