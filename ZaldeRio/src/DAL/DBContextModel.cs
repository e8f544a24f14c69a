/*
 * Keeps each user's saved assets in memory, keyed by user id, and combines two such asset sets
 * into one. UserAssets holds an Origin group (P3) and a Valmemex group (SLA), each made of lists
 * plus a Defaults map. Merge builds a new UserAssets from two sources. Lists are joined and
 * deduplicated through a HashSet, while Defaults maps are joined key by key with every inner
 * dictionary copied.
 */
using System;
using System.Collections.Generic;
using ZaldeRio.Models.VALMEMEX;
using ZaldeRio.Models.Support;
using Common.Shared;
using System.Linq;

namespace ZaldeRio.DAL
{
    /// <summary>
    /// Root object that is serialized to and read from the user assets JSON file as a whole.
    /// </summary>
    public sealed class DBContextModel
    {
        /// <summary>
        /// string key = UserId
        /// </summary>
        public Dictionary<string, UserAssets> Data { get; set; } = new Dictionary<string, UserAssets>();
    }

    public class UserAssets
    {
        public UserAssets()
        {

        }

        /// <summary>
        /// copy constructor
        /// </summary>
        /// <param name="toCopy"></param>
        public UserAssets(UserAssets toCopy)
        {
            // Copies only the two references, so the new object shares the same P3 and SLA
            // instances as toCopy rather than holding copies of them.
            if (toCopy == null) throw new ArgumentNullException("toCopy");
            
            this.P3 = toCopy.P3;
            this.SLA = toCopy.SLA;
        }

        /// <summary>
        /// The initializers mean a default-constructed UserAssets never starts with null groups,
        /// and Merge depends on this.
        /// </summary>
        public OriginAssetsModel P3 { get; set; } = new OriginAssetsModel();

        public VALMEMEXAssetsModel SLA { get; set; } = new VALMEMEXAssetsModel();
        
        /// <summary>
        /// The nested initializers such as P3 = { ... } set properties on the P3 and SLA instances
        /// created by the property initializers rather than replacing them. Entries from sourceA
        /// come before those of sourceB. Neither source is modified.
        /// </summary>
        internal static UserAssets Merge(UserAssets sourceA, UserAssets sourceB)
        {
            return new UserAssets()
            {
                P3 =
                {
                    SupportProfiles = MergeLists(sourceA.P3.SupportProfiles, sourceB.P3.SupportProfiles),
                    Defaults = MergeDictionaries(sourceA.P3.Defaults, sourceB.P3.Defaults)
                },
                SLA =
                {
                    Materials = MergeLists(sourceA.SLA.Materials, sourceB.SLA.Materials),
                    PrintProfiles = MergeLists(sourceA.SLA.PrintProfiles, sourceB.SLA.PrintProfiles),
                    PrintEnvelops = MergeLists(sourceA.SLA.PrintEnvelops, sourceB.SLA.PrintEnvelops),
                    SupportProfiles = MergeLists(sourceA.SLA.SupportProfiles, sourceB.SLA.SupportProfiles),
                    PrintSetups = MergeLists(sourceA.SLA.PrintSetups, sourceB.SLA.PrintSetups),
                    Printers = MergeLists(sourceA.SLA.Printers, sourceB.SLA.Printers),
                    Defaults = MergeDictionaries(sourceA.SLA.Defaults, sourceB.SLA.Defaults)
                }
            };
        }


        /// <summary>
        /// Duplicates are removed by T's Equals and GetHashCode, so for types that don't override
        /// them only the very same instance collapses. Example: [a, b] and [b, c] give a, b, c.
        /// </summary>
        private static List<T> MergeLists<T>(List<T> sourceA, List<T> sourceB)
        {
            var mergedList = new HashSet<T>();
            sourceA.Concat(sourceB).SafeForEach(item => mergedList.Add(item));
            return mergedList.ToList();
        }


        /// <summary>
        /// Unlike MergeLists, nothing is deduplicated here. Example: A {"x": [d1]} and B {"x":
        /// [d2], "y": [d3]} give {"x": [copy of d1, copy of d2], "y": [copy of d3]}.
        /// </summary>
        private static Dictionary<string, List<Dictionary<string, string>>> MergeDictionaries(Dictionary<string, List<Dictionary<string, string>>> sourceA, Dictionary<string, List<Dictionary<string, string>>> sourceB)
        {
            var mergedDictionary = new Dictionary<string, List<Dictionary<string, string>>>();

            foreach (var pair in sourceA.Concat(sourceB))
            {
                if (!mergedDictionary.ContainsKey(pair.Key))
                {
                    mergedDictionary[pair.Key] = new List<Dictionary<string, string>>();
                }

                foreach (var item in pair.Value)
                {
                    // The copy constructor gives the result its own inner dictionaries, so editing
                    // the merged defaults leaves both sources unchanged.
                    mergedDictionary[pair.Key].Add(new Dictionary<string, string>(item));
                }
            }

            return mergedDictionary;
        }
    }

    public class VALMEMEXAssetsModel
    {
        public List<ValmemexMaterial> Materials { get; set; } = new List<ValmemexMaterial>();
        public List<PrintProfile> PrintProfiles { get; set; } = new List<PrintProfile>();
        public List<PrintEnvelope> PrintEnvelops { get; set; } = new List<PrintEnvelope>();
        public List<ValmemexPrintSetup> PrintSetups { get; set; } = new List<ValmemexPrintSetup>();
        public List<ValmemexPrinter> Printers { get; set; } = new List<ValmemexPrinter>();
        public List<SupportProfile> SupportProfiles { get; set; } = new List<SupportProfile>();
        /// <summary>
        /// Maps a key to a list of string-to-string dictionaries. MergeDictionaries joins these
        /// lists key by key.
        /// </summary>
        public Dictionary<string, List<Dictionary<string, string>>> Defaults { get; set; } = new Dictionary<string, List<Dictionary<string, string>>>();
    }

    public class OriginAssetsModel
    {
        public List<SupportProfile> SupportProfiles { get; set; } = new List<SupportProfile>();
        public Dictionary<string, List<Dictionary<string, string>>> Defaults { get; set; } = new Dictionary<string, List<Dictionary<string, string>>>();
    }
}
