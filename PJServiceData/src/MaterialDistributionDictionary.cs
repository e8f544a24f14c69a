/*
 * Stores material or support concentrations keyed by id text, built from short-keyed input so that
 * lookups and the plain view both use strings.
 */
using System.Collections.Generic;
using System.Linq;

namespace PJService.Data
{
    public class MaterialDistributionDictionary
    {
        /// <summary>
        /// The key is material/support name
        /// </summary>
        private readonly IDictionary<string, double> materialDistributionDictionary;

        public MaterialDistributionDictionary(IDictionary<short, double> materialDistributionDictionary)
        {
            // A key of 12 becomes "12".
            this.materialDistributionDictionary = materialDistributionDictionary.ToDictionary(entry => entry.Key.ToString(), entry => entry.Value);
        }

        public double GetMaterialConcentration(string materialId)
        {
            // A missing id throws KeyNotFoundException.
            return materialDistributionDictionary[materialId];
        }

        public IDictionary<string, double> GetAsPlainDictionary()
        {
            // Returns the stored dictionary itself, not a copy.
            return materialDistributionDictionary;
        }
    }
}
