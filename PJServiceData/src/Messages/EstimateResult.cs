/*
 * Builds an estimation result for a tray from per-print-mode estimations and a Gender
 * configuration. The constructor replaces infinite first-slice times and copies display names onto
 * material consumptions by matching names across the Gender's resins and supports. When any
 * estimated print mode has a material distribution, it expands the consumptions into one entry per
 * cartridge. The estimations are modified in place and then stored.
 */
using PJService.Data.Estimations;
using PJService.Data.Materials;
using PJService.Data.Nodes;
using System.Collections.Generic;
using System.Linq;

namespace PJService.Data.Messages
{
    public class EstimateResult
    {
        /// <summary>
        /// With the empty estimation list nothing is adjusted or expanded.
        /// </summary>
        public EstimateResult() : this(new List<PrintModeEstimations>(), new TrayDescription(), new Gender()) { }

        public EstimateResult(IEnumerable<PrintModeEstimations> printModeEstimations, TrayDescription trayDescription, Gender gender)
        {
            TrayDescription = trayDescription;
            if (printModeEstimations != null && gender != null)
            {
                // ToDictionary throws if the same name occurs more than once across resins and
                // supports combined.
                Dictionary<string, string> materialToDisplayNameMapping = gender.Resins.Values.Concat(gender.Supports.Values).ToDictionary(x => x.Name, x => x.DisplayName);
                foreach (var estimation in printModeEstimations)
                {
                    // An infinite slice-0 time, positive or negative, is replaced by 0.01.
                    if (float.IsInfinity(estimation.Slice0Time))
                    {
                        estimation.Slice0Time = 0.01f;
                    }
                    foreach (var materialConsumption in estimation.MaterialConsumptions)
                    {
                        // Consumptions with no matching name keep their existing display name.
                        if (materialToDisplayNameMapping.ContainsKey(materialConsumption.Name))
                        {
                            materialConsumption.DisplayName = materialToDisplayNameMapping[materialConsumption.Name];
                        }
                    }
                }

                // This is a lazy query, so it is re-evaluated by each Contains check below.
                IEnumerable<int> printModesWithMaterialDistributation = gender.PrintModesParameters.Where(pm => pm.PrinterMaterialIndexes != null).Select(pm => pm.Id);
                // Expansion runs only if at least one estimation's print mode has material
                // indexes. It then visits every estimation and skips those that don't qualify.
                if (printModeEstimations.Where(pme => printModesWithMaterialDistributation.Contains(pme.AssociatedPrintMode.Id)).Any())
                {
                    CalculateEstimationPerChamber(printModeEstimations, gender);
                }
            }

            PrintModeEstimations = printModeEstimations;
        }

        /// <summary>
        /// For each qualifying estimation, replaces its consumption list with one resin entry per
        /// material cartridge and one support entry per support cartridge. Each entry's display
        /// name is the cartridge name followed by the material's display name, and it carries the
        /// distribution value at the same index.
        /// </summary>
        private void CalculateEstimationPerChamber(IEnumerable<PrintModeEstimations> printModeEstimations, Gender gender)
        {
            foreach (var printModeEstimation in printModeEstimations)
            {
                var assotiatedPrintMode = gender.PrintModesParameters.Where(pmp => pmp.Id == printModeEstimation.AssociatedPrintMode.Id).FirstOrDefault();
                // Estimations whose print mode is not found, has no indexes, or lists no material
                // cartridges are left unchanged.
                if (assotiatedPrintMode != null && assotiatedPrintMode.PrinterMaterialIndexes != null && assotiatedPrintMode.PrinterMaterialIndexes.MaterialCartridgeDisplayNames.Length > 0)
                {
                    var materialdistribution = assotiatedPrintMode.PrinterMaterialIndexes;
                    var matEsts = printModeEstimation.MaterialConsumptions.FindAll(x => x.Material == Common.Data.Enums.eTankType.Resins);
                    var suppEst = printModeEstimation.MaterialConsumptions.Find(x => x.Material == Common.Data.Enums.eTankType.Support);
                    // The resin and support entries were captured above, so clearing the list does
                    // not lose them.
                    printModeEstimation.MaterialConsumptions.Clear();
                    var materialNames = materialdistribution.MaterialCartridgeDisplayNames;
                    var materialDistributions = materialdistribution.MaterialCartridgeDistributions;
                    int materialIndex = 0;
                    var numberOfChannels = printModeEstimation.AssociatedPrintMode.NumberOfMaterialChannels;
                    for (int i = 0; i < materialNames.Length; i++)
                    {
                        // Cartridges are grouped by channel count. With 2 channels and 6 names,
                        // indexes 0–1 use the first resin entry, 2–3 the second and 4–5 the third.
                        // This needs a nonzero channel count and enough resin entries to cover
                        // every group.
                        if (i > 0 && i % numberOfChannels == 0)
                        {
                            materialIndex++;
                        }
                        var materialToDisplayName = matEsts[materialIndex].DisplayName;
                        // Each cartridge entry repeats its resin's consumption and name, and a
                        // distribution value must exist for each name index.
                        printModeEstimation.MaterialConsumptions.Add(new MaterialEstimation(matEsts[materialIndex].Name, matEsts[materialIndex].Consumption, matEsts[materialIndex].Material, materialNames[i] + materialToDisplayName, materialDistributions[i]));

                    }

                    var holePosDisplayNames = materialdistribution.SupportCartridgeDisplayNames;
                    var percentages = materialdistribution.SupportCartridgeDistributions;
                    // Every support cartridge reuses the single support entry, so that entry must
                    // exist whenever support cartridges are listed. The percentages must be at
                    // least as long as the names.
                    for (int i = 0; i < holePosDisplayNames.Length; i++)
                    {
                        var materialToDisplayName = suppEst.DisplayName;
                        printModeEstimation.MaterialConsumptions.Add(new MaterialEstimation(suppEst.Name, suppEst.Consumption, suppEst.Material, holePosDisplayNames[i] + materialToDisplayName, percentages[i]));
                    }
                }
            }
        }
        public IEnumerable<PrintModeEstimations> PrintModeEstimations { get; set; }
        public TrayDescription TrayDescription { get; set; }
    }
}
