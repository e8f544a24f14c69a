/*
 * Records one material's estimated consumption for a print, tagged with a tank type. The
 * parameterless constructor defaults to an empty name, zero consumption, the Adjuster tank type
 * and a factor of 1.0.
 */
namespace PJService.Data.Estimations
{
    using Common.Data.Enums;

    public class MaterialEstimation
    {
        public MaterialEstimation()
            : this(string.Empty, 0.0f, eTankType.Adjuster, string.Empty, 1.0f)
        {
        }

        /// <summary>
        /// Leaves DisplayName null and ConsumptionFactor at 0, unlike the parameterless
        /// constructor, which sets the factor to 1.0.
        /// </summary>
        public MaterialEstimation(string name, float consumption, eTankType material)
        {
            Name = name;
            Consumption = consumption;
            Material = material;
        }

        public MaterialEstimation(string name, float consumption, eTankType material, string displayName, float consumptionFactor)
        {
            Name = name;
            Consumption = consumption;
            Material = material;
            DisplayName = displayName;
            ConsumptionFactor = consumptionFactor;
        }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public float Consumption { get; set; }

        public float ConsumptionFactor { get; set; }

        public eTankType Material { get; set; }
    }
}
