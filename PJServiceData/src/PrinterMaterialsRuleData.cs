/*
 * Checks a named materials rule against the resins on a tray. Each non-chooseable material must be
 * present. Chooseable materials are grouped by level, and each level needs at least one of them
 * present. GetTrayRuleMaterials picks the tray resins the rule names: mandatory ones first, then
 * each level in descending priority.
 */
using Common.Data.Enums;
using System.Collections.Generic;
using System.Linq;
using PJService.Data.Materials;

namespace PJService.Data
{
    public class PrinterMaterialsRuleData
    {
        public PrinterMaterialsRuleData() : this(ePrinterMaterialsRule.MinimalAmount.ToString(), ePrinterMaterialsRule.MinimalAmount, new List<PrinterRuleMaterial>()) { }

        public PrinterMaterialsRuleData(string ruleName, ePrinterMaterialsRule ruleType, List<PrinterRuleMaterial> NeededMaterials)
        {
            Name = ruleName;
            Type = ruleType;
            this.NeededMaterials = NeededMaterials;
        }

        public ePrinterMaterialsRule Type { get; set; }

        public string Name { get; set; }

        public List<PrinterRuleMaterial> NeededMaterials {get; set;}

        public bool IsRuleEnabled(IEnumerable<Material> trayResins)
        {
            bool result = false;

            Dictionary<int, bool> levels = new Dictionary<int, bool>();
            // All stops at the first missing non-chooseable material and leaves later levels
            // unchecked, but the result is false in that case anyway.
            result = NeededMaterials.All(x => {
                if (!x.Chooseable)
                {
                    return trayResins.Any(y => y.Id == x.MaterialId);
                }
                else
                {
                    bool setLevel;
                    // A level already found true is kept, so level 1 with ids 5 and 7 passes if
                    // either one is on the tray.
                    if (!levels.TryGetValue(x.Level, out setLevel) || !setLevel)
                    {
                        levels[x.Level] = trayResins.Any(y => y.Id == x.MaterialId);
                    }
                    return true;
                }
            });

            // An empty needed list makes All return true, so such a rule is always enabled.
            if (levels.Count > 0)
            {
                result = result && levels.Values.All(y => y == true);
            }

            return result;
        }

        public IEnumerable<Material> GetTrayRuleMaterials(IEnumerable<Material> trayResins)
        {
            List<Material> result = new List<Material>();
            foreach (PrinterRuleMaterial nonChoosableMateiral in NeededMaterials.Where(x => x.Chooseable == false))
            {
                Material resin = trayResins.FirstOrDefault(x => x.Id == nonChoosableMateiral.MaterialId);
                if (resin != null)
                {
                    // Tray resins that match no needed entry are left out, and an id listed in
                    // more than one entry is added once per entry.
                    result.Add(resin);
                }
            }
            foreach (var levelRules in NeededMaterials.Where(x => x.Chooseable == true).GroupBy(x => x.Level))
            {
                foreach (PrinterRuleMaterial material in levelRules.OrderByDescending(x => x.Priority))
                {
                    Material resin = trayResins.FirstOrDefault(x => x.Id == material.MaterialId);
                    if (resin != null)
                    {
                        result.Add(resin);
                    }
                }
            }
            return result;
        }
    }
}
