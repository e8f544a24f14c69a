/*
 * Describes per-printer-model options for CAD-to-print as JSON-serializable classes with camelCase
 * property names. Cad2PrintParamsByPrinterDict keys a Cad2PrintPrinterParams by printer model
 * string, and each of those carries the available support materials, model materials, print modes
 * and dependencies.
 */
using System.Collections.Generic;

using PJService.Data.Cad2Print;

namespace PJService.Data.Messages
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;

    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class Cad2PrintParamsByPrinterDict
    {
        public Dictionary<string, Cad2PrintPrinterParams> PrinterOptionsByPrinterModel { get; set; } =
            new Dictionary<string, Cad2PrintPrinterParams>();

        /// <summary>
        /// Set-only indexer: assigning to an existing model key replaces its entry, and a new key
        /// adds one.
        /// </summary>
        public Cad2PrintPrinterParams this[string printerModel]
        {
            set { this.PrinterOptionsByPrinterModel[printerModel] = value; }
        }
    }

    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class Cad2PrintPrinterParams
    {
        public IEnumerable<Cad2PrintMaterial> AvailableSupportMaterials { get; set; }

        public IEnumerable<Cad2PrintMaterial> AvailableModelMaterials { get; set; }

        public IEnumerable<Cad2PrintPrintModeData> AvailablePrintModes { get; set; }

        public PrinterDependences Dependencies { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class Cad2PrintPrintModeData
    {
        /// <summary>
        /// This is the only constructor, so every instance needs a name and an id.
        /// </summary>
        public Cad2PrintPrintModeData(string name, int id)
        {
            this.Name = name;
            this.Id = id;
        }

        public string Name { get; set; }

        public int Id { get; set; }
    }
}
