namespace PJService.Data.Materials
{
    using Nodes;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using PJService.Data.ColorTransformations;
    using Common.Data.Enums;
    using Common.LoggerWrapper;

    /// <summary>
    /// Material data for one tray: full lists from the printer gender, lists filtered to what is
    /// loaded, digital combinations, rules and maps. A process-wide cache keyed by tray shares
    /// these objects.
    /// </summary>
    public class TrayMaterialsInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TrayMaterialsInfo"/> class.
        /// </summary>
        public TrayMaterialsInfo()
        {
            Resins = new List<Material>();
            SupportResins = new List<Support>();
            BaseResins = new List<Material>();
            BaseSupportResins = new List<Support>();
            DigitalResins = new List<DigitalMaterialCombination>();
            ShoreALevels = new Dictionary<string, List<ShoreALevel>>();
            MaterialsRuleSet = new List<RuleSetHelper>();
            SupportToAvailableMaterialsMap = new Dictionary<string, List<int>>();
            PantoneData = new PantoneData();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TrayMaterialsInfo"/> class.
        /// </summary>
        /// <param name="gender">Gender data.</param>
        /// <param name="loadedMaterials">The numbers of all the resins the printer can hold.</param>
        /// <param name="digitalMaterials">Digital resins data.</param>
        public TrayMaterialsInfo(Gender gender, LoadedMaterials loadedMaterials, List<DigitalMaterialCombination> digitalMaterials)
            : this()
        {
            // The base lists are clones, so later changes to them do not touch the objects held in
            // the gender.
            BaseResins = gender.Resins.Values.Select(material => material.Clone() as Material).ToList();
            BaseSupportResins = gender.Supports.Values.Select(support => support.Clone() as Support).ToList();

            // Filtering
            Resins = BaseResins.Where(x => loadedMaterials.TrayMaterials.Contains(x.Name)).ToList();
            // The filter matches by exact name on Contains. A name loaded in the tray but missing
            // from the gender is dropped without notice.
            SupportResins = BaseSupportResins.Where(x => loadedMaterials.TraySupports.Contains(x.Name)).ToList();

            // The caller's list is stored as is, not copied, so DigitalResins and the caller share
            // the same list.
            DigitalResins = digitalMaterials;

            // This has to run after Resins and DigitalResins are assigned, because it builds its
            // result from both.
            DefaultResin = CalculateDefaultMaterial();

            foreach (PrinterMaterialsRuleData printerRule in gender.PrinterRules)
            {
                // Each rule is checked against the filtered tray resins, not the base list.
                MaterialsRuleSet.Add(new RuleSetHelper(printerRule, Resins));
            }
        }

        /// <summary>
        /// Gets trayMaterialsInfo that was cached per tray by type
        /// </summary>
        public static ConcurrentDictionary<HashSet<string>, TrayMaterialsInfo> TrayMaterialsInfoCache { get; } = new ConcurrentDictionary<HashSet<string>, TrayMaterialsInfo>(HashSet<string>.CreateSetComparer());

        /// <summary>
        /// Resins of the material.
        /// </summary>
        public IList<Material> Resins { get; set; }


        /// <summary>
        /// Supports of the material.
        /// </summary>
        public IList<Support> SupportResins { get; set; }

        /// <summary>
        /// Base resins of the material.
        /// </summary>
        public IList<Material> BaseResins { get; set; }

        /// <summary>
        /// Base supports of the material.
        /// </summary>
        public IList<Support> BaseSupportResins { get; set; }

        /// <summary>
        /// Digital resins.
        /// </summary>
        public IList<DigitalMaterialCombination> DigitalResins { get; set; }

        /// <summary>
        /// Shore A coefficients.
        /// </summary>
        public Dictionary<string, List<ShoreALevel>> ShoreALevels { get; set; }

        /// <summary>
        /// Pantone data of the object.
        /// </summary>
        public PantoneData PantoneData { get; set; }

        /// <summary>
        /// Gets or sets the default resin.
        /// </summary>
        public IList<Material> DefaultResin { get; set; }

        /// <summary>
        /// Gets or sets the number of regular printable resins.
        /// </summary>
        public int NumberOfPrintableResins { get; set; }

        /// <summary>
        /// Gets or sets the is color profiling enabled.
        /// </summary>
        public bool IsColorProfilingEnabled { get; set; }

        /// <summary>
        /// Gets or sets the transformations.
        /// </summary>
        public TransformationsBundle Transformations { get; set; }

        /// <summary>
        /// Gets or sets the rule.
        /// </summary>
        public IList<RuleSetHelper> MaterialsRuleSet { get; set; }

        /// <summary>
        /// Gets or sets the list of materials for each support profile.
        /// </summary>
        public IDictionary<string, List<int>> SupportToAvailableMaterialsMap { get; set; }

        /// <summary>
        /// Gets or sets the list of printer available print modes
        /// </summary>
        public ICollection<PrintMode> PrinterAvailablePrintModes { get; set; }

        /// <summary>
        /// Gets or sets the list of available print modes for each material
        /// </summary>
        public IDictionary<string, List<int>> PrintModesForMaterialMap { get; set; }

        /// <summary>
        /// Sets the suitable for core data per material.
        /// </summary>
        /// <param name="suitableForCorePerMaterial">The suitable for core data per material.</param>
        public void SetSuitableForCore(Dictionary<int, SuitableForCoreData> suitableForCorePerMaterial)
        {
            // Every base resin gets a value here; ids missing from the map are set to "suitable
            // for no core" instead of being left unchanged.
            foreach (Material material in BaseResins)
            {
                if (suitableForCorePerMaterial.TryGetValue(material.Id, out SuitableForCoreData suitableForCoreData))
                {
                    // A null map throws on TryGetValue.
                    material.SuitableForCore = suitableForCoreData;
                }
                else
                {
                    material.SuitableForCore = new SuitableForCoreData(false, false);
                }
            }
        }

        /// <summary>
        /// Sets the default grid styles.
        /// </summary>
        /// <param name="gridStylePerMaterial">The grid style per resins.</param>
        public void SetDefaultGridStyles(Dictionary<int, eGridStyle> gridStylePerMaterial)
        {
            // With a null map the call does nothing and every existing grid style stays as it was.
            if (gridStylePerMaterial != null)
            {
                foreach (Material material in BaseResins)
                {
                    eGridStyle gridStyle = eGridStyle.None;

                    // For base resins a missing id is skipped quietly, while the loops below log
                    // it as Fatal.
                    if (gridStylePerMaterial.TryGetValue(material.Id, out gridStyle))
                    {
                        material.DefaultGridStyle = gridStyle.ToString();
                    }
                }

                // Resins are clones separate from BaseResins, so each list has to be updated on
                // its own.
                foreach (Material material in Resins)
                {
                    eGridStyle gridStyle = eGridStyle.None;

                    if (gridStylePerMaterial.TryGetValue(material.Id, out gridStyle))
                    {
                        material.DefaultGridStyle = gridStyle.ToString();
                    }
                    else
                    {
                        Logger.Instance.Fatal("Cant find default grid style to resin with Id: {0}", new string[] { material.Id.ToString() });
                    }
                }

                foreach (DigitalMaterialCombination digitalCombo in DigitalResins)
                {
                    foreach (Material material in digitalCombo.DigitalResins)
                    {
                        eGridStyle gridStyle = eGridStyle.None;

                        if (gridStylePerMaterial.TryGetValue(material.Id, out gridStyle))
                        {
                            material.DefaultGridStyle = gridStyle.ToString();
                        }
                        else
                        {
                            Logger.Instance.Fatal("Cant find default grid style to resin with Id: {0}", new string[] { material.Id.ToString() });
                        }
                    }
                }

                foreach (KeyValuePair<string, List<ShoreALevel>> shoreALevelPair in ShoreALevels)
                {
                    foreach (ShoreALevel shoreALevel in shoreALevelPair.Value)
                    {
                        // This uses the indexer, not TryGetValue, so a shore id missing from the
                        // map throws KeyNotFoundException here.
                        shoreALevel.DefaultGridStyle = gridStylePerMaterial[shoreALevel.ShoreId].ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether resins are printable.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if resins are printable; otherwise, <c>false</c>.
        /// </returns>
        public bool IsResinsPrintable()
        {
            // Returns false when Resins is empty.
            return Resins.Any(x => x.IsPrintable);
        }

        /// <summary>
        /// Gets the shore a material identifier.
        /// </summary>
        /// <param name="gender">The gender.</param>
        /// <param name="isAgilusConfiguration">if set to <c>true</c> [is agilus configuration].</param>
        /// <returns>Array of material ids to be used in the shore a levels algorithm.</returns>
        public int[] GetShoreMaterialId(Gender gender, bool isAgilusConfiguration)
        {
            // When no rule matches, the result is a single element holding 0, not an empty array.
            int[] shoreMaterialIds = new int[1];
            List<int> availableMaterialIds = this.Resins.Select(x => x.Id).ToList();
            // The Agilus configuration looks up the 8020 rule type instead of the plain shore A
            // rule.
            ePrinterMaterialsRule printerRuleType = isAgilusConfiguration ? ePrinterMaterialsRule.ShoreALevel_8020 : ePrinterMaterialsRule.ShoreALevel;

            // Only the first rule of the chosen type is used.
            PrinterMaterialsRuleData printerRule = gender.PrinterRules.FirstOrDefault(x => x.Type == printerRuleType);
            if (printerRule != null)
            {
                // take available materials and make an intersection with the materials that the printer rule supports
                // using the priority list provided in the config
                shoreMaterialIds = printerRule.NeededMaterials.OrderByDescending(x => x.Priority).Select(x => x.MaterialId).Intersect(availableMaterialIds).ToArray();
            }

            return shoreMaterialIds;
        }

        /// <summary>
        /// The key ignores order and duplicates, so the same materials in any order hit the same
        /// entry.
        /// </summary>
        public static bool TryGetInfo(TrayDescription trayDescription, out TrayMaterialsInfo trayMaterialsInfo)
        {
            var hashSet = GenerateCacheKey(trayDescription);
            // On a hit the shared cached object is returned; callers that change it should use
            // Clone first.
            return TrayMaterialsInfoCache.TryGetValue(hashSet, out trayMaterialsInfo);
        }

        public static bool AddInfo(TrayDescription trayDescription, TrayMaterialsInfo trayMaterialsInfo)
        {
            // This log reads TrayMaterials and TraySupports without a null check, unlike
            // GenerateCacheKey.
            Logger.Instance.Info("Going to cache materials info for {0}, \nLoaded materisls:\n{1}, \nSupport materials:\n{2}", 
                new string[]
                {
                    trayDescription.PrinterDescription.GenderName,
                    string.Join(", \n", trayDescription.LoadedMaterials.TrayMaterials),
                    string.Join(", \n", trayDescription.LoadedMaterials.TraySupports)
                });

            var hashSet = GenerateCacheKey(trayDescription);

            List<string> baseResinsNames = trayMaterialsInfo.BaseResins.Select(resin => resin.Name).ToList();
            List<string> baseSupportResinsNames = trayMaterialsInfo.BaseSupportResins.Select(resin => resin.Name).ToList();

            string cachedKey = string.Join(", ", hashSet.ToList());
            string baseAvailableResin = string.Join(", ", baseResinsNames);
            string numberOfDigitalMaterialCombo = trayMaterialsInfo.DigitalResins.Count().ToString();
            string availableSupportMaterials = string.Join(", ", baseSupportResinsNames);

            Logger.Instance.Info("Key to use: " + cachedKey + "  \n\nBase available resins:\n" + baseAvailableResin + "  \n\nNumber of digital material configurations: " + numberOfDigitalMaterialCombo + "  \n\n\nAvailable Support Materials: " + availableSupportMaterials, new string[0]);

            // Returns false if the key is already there; the existing entry is kept and the new
            // one is dropped.
            return TrayMaterialsInfoCache.TryAdd(hashSet, trayMaterialsInfo);
        }

        /// <summary>
        /// Material and support lists are cloned item by item. Digital combinations, rule helpers,
        /// print modes and Transformations are shallow: new lists that point to the same objects. A
        /// null list stays null.
        /// </summary>
        public static TrayMaterialsInfo Clone(TrayMaterialsInfo trayMaterialsInfo)
        {
            PantoneData otherPantone = trayMaterialsInfo.PantoneData;

            TrayMaterialsInfo clone = new TrayMaterialsInfo
            {
                BaseResins = trayMaterialsInfo.BaseResins?.Select(item => item.Clone() as Material).ToList(),
                Resins = trayMaterialsInfo.Resins?.Select(item => item.Clone() as Material).ToList(),
                SupportResins = trayMaterialsInfo.SupportResins?.Select(item => item.Clone() as Support).ToList(),
                BaseSupportResins = trayMaterialsInfo.BaseSupportResins?.Select(item => item.Clone() as Support).ToList(),
                DigitalResins = trayMaterialsInfo.DigitalResins?.ToList(),
                ShoreALevels = trayMaterialsInfo.ShoreALevels?.ToDictionary(item => item.Key, item => item.Value.ToList()),
                PantoneData = otherPantone != null ? new PantoneData(
                    otherPantone.RefConfigurationsMaterialId,
                    otherPantone.CyanMaterialId,
                    otherPantone.MagentaMaterialId,
                    otherPantone.YellowMaterialId,
                    otherPantone.BlackMaterialId,
                    otherPantone.WhiteMaterialId,
                    otherPantone.PantoneSourceFile) : otherPantone,
                DefaultResin = trayMaterialsInfo.DefaultResin?.Select(item => item.Clone() as Material).ToList(),
                NumberOfPrintableResins = trayMaterialsInfo.NumberOfPrintableResins,
                IsColorProfilingEnabled = trayMaterialsInfo.IsColorProfilingEnabled,
                Transformations = trayMaterialsInfo.Transformations,
                MaterialsRuleSet = trayMaterialsInfo.MaterialsRuleSet?.ToList(),
                SupportToAvailableMaterialsMap = trayMaterialsInfo.SupportToAvailableMaterialsMap?.ToDictionary(item => item.Key, item => item.Value.ToList()),
                PrinterAvailablePrintModes = trayMaterialsInfo.PrinterAvailablePrintModes?.ToList(),
                PrintModesForMaterialMap = trayMaterialsInfo.PrintModesForMaterialMap?.ToDictionary(item => item.Key, item => item.Value.ToList())
            };
            
            return clone;
        }

        /// <summary>
        /// Collects tray resins and then every digital combination's resins, keeping only real
        /// resins that can be assigned to a model.
        /// </summary>
        private IList<Material> CalculateDefaultMaterial()
        {
            List<Material> allMaterials = new List<Material>();
            allMaterials.AddRange(Resins);

            foreach (DigitalMaterialCombination digitalCombo in DigitalResins)
            {
                allMaterials.AddRange(digitalCombo.DigitalResins);
            }

            // The sort is stable, so entries with equal ResinPrimary keep their collection order,
            // with tray resins before digital ones.
            return allMaterials
                .Where(resin => !resin.IsArtificialResin && resin.CanAssignToModel)
                .OrderByDescending(resin => resin.ResinPrimary)
                .ToList();
        }

        private static HashSet<string> GenerateCacheKey(TrayDescription trayDescription)
        {
            LoadedMaterials loadedMaterials = trayDescription.LoadedMaterials;
            // Ordinal comparison, so the key is case-sensitive.
            HashSet<string> hashSet = new HashSet<string>(System.StringComparer.Ordinal);
            hashSet.Add(trayDescription.PrinterDescription.GenderName);
            if (loadedMaterials.TrayMaterials != null)
            {
                // A material name equal to the gender name, or to another entry, merges into a
                // single element, since this is a set.
                hashSet.UnionWith(loadedMaterials.TrayMaterials);
            }
            if (loadedMaterials.TraySupports != null)
            {
                hashSet.UnionWith(loadedMaterials.TraySupports);
            }

            // A null transformation id is added as a null element; HashSet allows one null.
            hashSet.Add(loadedMaterials.ColorPickerTransformationUniqueId);
            hashSet.Add(loadedMaterials.TransparencyTransformationUniqueId);
            // Without this flag, trays that differ only in AddSupportAsModelMaterial would share
            // one cache entry.
            hashSet.Add(trayDescription.AddSupportAsModelMaterial.ToString());
            return hashSet;
        }
    }
}
