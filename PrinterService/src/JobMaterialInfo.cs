/*
 * Describes the materials a job needs, with estimated, consumed and remaining amounts.
 * JobMaterialInfo collects them, and AddJobMaterial folds entries with the same DisplayName into
 * one. BaseName supplies the name that is used to match job materials to loaded printer materials.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrinterService
{
    public class JobMaterial
    {
        private string _baseMaterialName;

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public MaterialDimensionType Dimension { get; set; }

        public string DisplayUnit { get; set; }

        public double EstimatedAmount { get; set; }

        public double ConsumedAmount { get; set; }

        public double RemainingAmount { get; set; }

        public MaterialColor Color { get; set; }

        // This property helps to find the matching loaded materials for the job materials.
        // In some cases the base material names differ from the displayed material names.
        public string BaseName
        {
            // Returns Name until a base name is set; assigning null restores that fallback.
            get => _baseMaterialName ?? Name;
            set => _baseMaterialName = value;
        }
        
        // is support material, true for support, false for model
        public bool IsSupport { get; set; }
    }

    public class JobMaterialInfo
    {
        public bool IsDistributedPrintMode { get; set; }
        public List<JobMaterial> JobMaterials { get; set; }

        public JobMaterialInfo()
        {
            JobMaterials = new List<JobMaterial>();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the list exists before AddRange. Entries are
        /// added as given, without the DisplayName merge that AddJobMaterial does.
        /// </summary>
        public JobMaterialInfo(IEnumerable<JobMaterial> materials)
        : this()
        {
            JobMaterials.AddRange(materials);
        }

        public void AddJobMaterial(JobMaterial material)
        {
            // Matching is by DisplayName. On a match the three amounts are summed into the
            // existing entry and its DisplayUnit takes the new value. Name, BaseName, Color and
            // IsSupport keep the first entry's values, and the passed instance is not stored.
            // Example: adding "PLA" with 10 estimated, then "PLA" with 5, leaves one entry with
            // 15.
            JobMaterial foundMaterial = JobMaterials.Find(mat => mat.DisplayName == material.DisplayName);
            if (foundMaterial != null)
            {
                foundMaterial.EstimatedAmount += material.EstimatedAmount;
                foundMaterial.ConsumedAmount += material.ConsumedAmount;
                foundMaterial.RemainingAmount += material.RemainingAmount;
                foundMaterial.DisplayUnit = material.DisplayUnit;
            }
            else
            {
                JobMaterials.Add(material);
            }
        }
    }
}
