/*
 * Checks a rule's required materials against a tray. Non-chooseable materials must each be
 * present, while chooseable ones are grouped by Level and each level needs at least one present.
 * Priority only orders the matches that GetTrayRuleMaterials returns.
 */
using Common.Data.Enums;
using Common.Data.Helpers.Resins;
using Common.Data.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Data.Helpers.General
{
    public class PrinterMaterialsRuleData
    {
        public PrinterMaterialsRuleData():
            this(string.Empty, ePrinterMaterialsRule.Opacity, new List<PrinterRuleMaterial>())
        {
        }

        public PrinterMaterialsRuleData(string ruleName, ePrinterMaterialsRule ruleType, List<PrinterRuleMaterial> NeededMaterials)
        {
            this.Name = ruleName;
            this.Type = ruleType;
            this.NeededMaterials = NeededMaterials;
        }

        #region Properties

        public ePrinterMaterialsRule Type { get; set; }
        public string Name { get; set; }
        public List<PrinterRuleMaterial> NeededMaterials { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Example: needing A, plus B or C at level 1, with a tray holding A and C. A is found;
        /// level 1 is false after B, then true after C; so the rule is enabled. An empty
        /// NeededMaterials list yields true.
        /// </summary>
        public bool IsRuleEnabled(IEnumerable<MaterialResin> trayResins)
        {
            bool isRuleEnabled = false;

            Dictionary<int, bool> levels = new Dictionary<int, bool>();
            isRuleEnabled = this.NeededMaterials.All(x =>
            {
                if (x.Chooseable)
                {
                    // A level already satisfied is not re-checked, so one present material is
                    // enough for the whole level.
                    if (!levels.ContainsKey(x.Level) || !levels[x.Level])
                    {
                        levels[x.Level] = trayResins.Any(y => y.Id == x.MaterialId);
                    }
                    return true;
                }

                // A missing non-chooseable material makes All stop at once with false, leaving
                // later levels unrecorded.
                return trayResins.Any(y => y.Id == x.MaterialId);
            });

            if (levels.Count > 0)
            {
                isRuleEnabled &= levels.Values.All(y => y == true);
            }

            return isRuleEnabled;
        }

        /// <summary>
        /// Returns matching tray resins: non-chooseable ones first in list order, then, level by
        /// level, chooseable ones from highest to lowest Priority. Every present match is added,
        /// not only a level's best, and a material listed twice appears twice.
        /// </summary>
        public IEnumerable<MaterialResin> GetTrayRuleMaterials(TrayNode tray)
        {
            List<MaterialResin> trayRuleMaterials = new List<MaterialResin>();

            foreach (PrinterRuleMaterial nonChoosableMateiral in this.NeededMaterials.Where(x => !x.Chooseable))
            {
                MaterialResin resin = tray.Resins.FirstOrDefault(x => x.Id == nonChoosableMateiral.MaterialId);

                if (resin != null)
                {
                    trayRuleMaterials.Add(resin);
                }
            }

            foreach (var group in this.NeededMaterials.Where(x => x.Chooseable).GroupBy(x => x.Level))
            {
                foreach (PrinterRuleMaterial material in group.OrderByDescending(x => x.Priority))
                {
                    MaterialResin resin = tray.Resins.FirstOrDefault(x => x.Id == material.MaterialId);

                    if (resin != null)
                    {
                        trayRuleMaterials.Add(resin);
                    }
                }
            }

            return trayRuleMaterials;
        }

        public List<int> GetMaterialIds()
        {
            // Ids keep list order and duplicates, whether chooseable or not.
            return this.NeededMaterials.Select(x => x.MaterialId).ToList();
        }

        #endregion
    }

    public class PrinterRuleMaterial
    {
        #region Constructors

        public PrinterRuleMaterial() :
            this(0, false, 0, 0)
        {
        }

        public PrinterRuleMaterial(int materialId, bool chooseable, int level, int priority)
        {
            this.MaterialId = materialId;
            this.Chooseable = chooseable;
            this.Level = level;
            this.Priority = priority;
        }

        #endregion

        #region Properties

        public int MaterialId { get; set; }
        public bool Chooseable { get; set; }
        public int Level { get; set; }
        public int Priority { get; set; }

        #endregion
    }
}
