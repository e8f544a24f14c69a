/*
 * Material use for one job, estimated against actual, with its unit and whether it is support
 * material.
 */
namespace Gatherer.Model
{
    public class GathererPrinterHistoryMaterial
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public double UsageEstimated { get; set; }
        public double UsageActual { get; set; }
        public string Unit { get; set; }
        public bool IsSupport { get; set; }
    }
}
