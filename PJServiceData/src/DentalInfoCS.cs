namespace PJService.Data
{
    /// <summary>
    /// Dental info for custom core index
    /// </summary>
    public class DentalInfoCS
    {
        /// <summary>
        /// Fields apart from the transparency composition are carried as-is without any stated
        /// format.
        /// </summary>
        public bool IsBlueNoise { get; set; }

        public int Tier { get; set; }

        public int Stage { get; set; }

        public string DarkeningComposition { get; set; }

        /// <summary>
        /// The unique material composition of a given model in high transparency mode.
        /// In form "matId*Concentration1+matId*Concentration2.." .
        /// </summary>
        public string TransparencyComposition { get; set; }

        /// <summary>
        /// Presumably the same "matId*Concentration+..." form as TransparencyComposition, but at
        /// medium transparency.
        /// </summary>
        public string TransparencyCompositionMedium { get; set; }

        public string TransparencyCompositionLow { get; set; }

    }
}
