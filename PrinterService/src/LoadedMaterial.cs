/*
 * Models material loaded into a printer bay: its amounts, color, status flags and groups of
 * namespaced key-value details. Each LoadedMaterial starts with an empty Details list. Its
 * BaseName falls back to Name until a separate base name is set.
 */
using System.Collections.Generic;

namespace PrinterService
{
    public class MaterialDetails
    {
        public string Namespace { get; private set; }
        public IDictionary<string, string> Properties { get; private set; }
        public MaterialDetails(string ns)
        {
            Namespace = ns;
            // Starts empty. The setter is private, so callers add entries to this dictionary
            // rather than replacing it.
            Properties = new Dictionary<string, string>();
        }
    }

    public class LoadedMaterial
    {
        private string _baseMaterialName;
        public uint Bay { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public MaterialColor Color { get; set; }
        public MaterialDimensionType Dimension { get; set; }
        public string DisplayUnit { get; set; }
        public double RemainingAmount { get; set; }
        public double OriginalAmount { get; set; }
        public bool Active { get; set; }
        public bool IsRunningOut { get; set; }
        public bool IsSupport { get; set; }
        public List<MaterialDetails> Details { get; private set; }

        public string BaseName
        {
            // Setting BaseName to null brings back the fallback to Name.
            get => _baseMaterialName ?? Name;
            set => _baseMaterialName = value;
        }

        public LoadedMaterial()
        {
            // Details has a private setter, so this list is the one callers add to.
            Details = new List<MaterialDetails>();
        }
    }
}
