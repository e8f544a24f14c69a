/*
 * Maps tower support heights to and from the display names "Last Swap" and "Tower Top". Parsing
 * lowercases the input and looks it up in a dictionary built once on first use. It gives null for
 * null, empty or unknown names.
 */
using System;
using System.Collections.Generic;

namespace Telnedex
{
    public static class CmbTowerSupportHeightExtensions
    {
        const string LastSwap = "Last Swap";
        const string TowerTop = "Tower Top";

        static Dictionary<string, CmbTowerSupportHeight> InitSupportHeightMapping() =>
            new Dictionary<string, CmbTowerSupportHeight> { { LastSwap.ToLowerInvariant(), CmbTowerSupportHeight.LastSwap }, { TowerTop.ToLowerInvariant(), CmbTowerSupportHeight.TowerTop } };
        public static CmbTowerSupportHeight? SupportHeightFromName(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                return null;
            }

            if (SupportHeightMapping.Value.TryGetValue(name.ToLowerInvariant(), out CmbTowerSupportHeight tSupportHeight))
            {
                return tSupportHeight;
            }

            return null;
        }

        /// <summary>
        /// Every value other than LastSwap prints as "Tower Top", even an unnamed cast.
        /// SupportHeightFromName of the result therefore never gives null.
        /// </summary>
        public static string Name(this CmbTowerSupportHeight type)
        {
            switch (type)
            {
                case CmbTowerSupportHeight.LastSwap:
                    return LastSwap;
                case CmbTowerSupportHeight.TowerTop:
                default:
                    return TowerTop;
            }
        }

        static readonly Lazy<Dictionary<string, CmbTowerSupportHeight>> SupportHeightMapping = new Lazy<Dictionary<string, CmbTowerSupportHeight>>(InitSupportHeightMapping, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
    }
}
