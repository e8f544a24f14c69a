using System.Collections.Generic;

namespace PJService.Data
{
    public class ModulatedMaterialDistributionDictionary
    {
        /// <summary>
        /// Contains material and modulator concentrations for all modulating steps.
        /// The key is modulating step index.
        /// </summary>
        private readonly IDictionary<short, MaterialDistributionDictionary> modulatedMaterialDistributionDictionary;

        /// <summary>
        /// A null dictionary, which will throw exceptions upon usage
        /// </summary>
        public ModulatedMaterialDistributionDictionary() { modulatedMaterialDistributionDictionary = null; }

        /// <summary>
        /// A constructor when there is only one modulation step
        /// </summary>
        public ModulatedMaterialDistributionDictionary(IDictionary<short, double> materialDistributionDictionary)
        {
            // The single step is stored under index 0, matching the shell-slice index.
            modulatedMaterialDistributionDictionary = new Dictionary<short, MaterialDistributionDictionary>() { { 0, new MaterialDistributionDictionary(materialDistributionDictionary) } };
        }

        /// <summary>
        /// A constructor when there is only one modulation step
        /// </summary>
        public ModulatedMaterialDistributionDictionary(MaterialDistributionDictionary materialDistributionDictionary)
        {
            // The given instance is shared, not copied.
            modulatedMaterialDistributionDictionary = new Dictionary<short, MaterialDistributionDictionary>() { { 0, materialDistributionDictionary } };
        }

        /// <summary>
        /// The constructor
        /// </summary>
        public ModulatedMaterialDistributionDictionary(IDictionary<short, MaterialDistributionDictionary> modulatedMaterialDistributionDictionary)
        {
            // The dictionary is stored by reference; a null argument behaves like the
            // parameterless constructor.
            this.modulatedMaterialDistributionDictionary = modulatedMaterialDistributionDictionary;
        }

        public MaterialDistributionDictionary GetMaterialDistributionForStep(short stepIndex)
        {
            // Throws when the step is absent, or NullReferenceException when this was built empty.
            return modulatedMaterialDistributionDictionary[stepIndex];
        }

        public IDictionary<string, IDictionary<string, double>> GetAsPlainDictionary()
        {
            IDictionary<string, IDictionary<string, double>> result = new Dictionary<string, IDictionary<string, double>>();

            // An empty instance yields an empty map so serialization never meets null.
            if (modulatedMaterialDistributionDictionary == null)
                return result;

            foreach (var entry in modulatedMaterialDistributionDictionary)
            {
                // Step keys become strings, e.g. step -1 becomes "-1"; the inner dictionaries are
                // shared, not copied.
                result.Add(entry.Key.ToString(), entry.Value.GetAsPlainDictionary());
            }

            return result;
        }
    }
}
