using System.Collections.Generic;

namespace PJService.Data
{
    public class DacLimitationResult
    {
        /// <summary>
        /// The mismatch between the desired concentration and the actual concentration for each material.
        /// </summary>
        public DacLimitationResult() { ModulatedMaterialDistributionByStepIndex = null; }

        /// <summary>
        /// The mismatch between the desired concentration and the actual concentration for each material.
        /// </summary>
        public DacLimitationResult(Dictionary<short, double> materialsAmount)
        {
            // A single distribution is stored under step index "0", the only index usable for a
            // bitmap image.
            ModulatedMaterialDistributionByStepIndex = new ModulatedMaterialDistributionDictionary(materialsAmount).GetAsPlainDictionary();
        }

        /// <summary>
        /// The mismatch between the desired concentration and the actual concentration for each material.
        /// </summary>
        public DacLimitationResult(ModulatedMaterialDistributionDictionary modulatedMaterialDistributionDictionary)
        {
            // A null inner dictionary yields an empty map rather than an exception, because
            // GetAsPlainDictionary checks for null.
            ModulatedMaterialDistributionByStepIndex = modulatedMaterialDistributionDictionary.GetAsPlainDictionary();
        }

        /// <summary>
        /// Map from modulating step index -> (map from material/support name -> concentration).
        /// Modulating step index -1 is reserved for the serial number from the file name (sn_stepIndex_round_p).
        /// Modulating step index 0 marks a shell slice, and is the only usable index for a bitmap image (.png, .jpg...).
        /// </summary>
        public IDictionary<string, IDictionary<string, double>> ModulatedMaterialDistributionByStepIndex { get; set; }
    }
}
