/*
 * Flattens a printer materials rule into its name, whether it is enabled for the given tray
 * materials, and the ids of its needed materials.
 */
namespace PJService.Data.Materials
{
    using System.Collections.Generic;
    using System.Linq;

    public class RuleSetHelper
    {
        public RuleSetHelper()
        {
            RuleName = string.Empty;
            IsRuleEnabled = false;
            RuleMaterialIds = new List<int>();
        }

        public RuleSetHelper(PrinterMaterialsRuleData printerRule, IEnumerable<Material> trayMaterials)
        {
            RuleName = printerRule.Name;
            IsRuleEnabled = printerRule.IsRuleEnabled(trayMaterials);
            // Ids are ordered highest Priority first, and ties keep their original order because
            // OrderByDescending is stable.
            RuleMaterialIds = printerRule.NeededMaterials.OrderByDescending(x => x.Priority).Select(y => y.MaterialId).ToList();
        }

        public string RuleName { get; set; }

        public bool IsRuleEnabled { get; set; }

        public IList<int> RuleMaterialIds { get; set; }
    }
}
