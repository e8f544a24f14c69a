/*
 * Holds printer dependency data for JSON exchange. A printer keeps its print modes in
 * PrintModesMap, keyed by int, and each mode's SupportResinsMap maps an int key to a collection of
 * ints. Both attributes make property names serialize in camelCase.
 */
namespace PJService.Data.Cad2Print
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;

        [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
        public class PrintModeDependences
        {
            public PrintModeDependences()
            {
                // Starts empty, so a new mode serializes its map as {} rather than null.
                SupportResinsMap = new Dictionary<int, ICollection<int>>();
            }

            public string Name { get; set; }

            public Dictionary<int, ICollection<int>> SupportResinsMap { get; set; }
        }

        [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
        public class PrinterDependences
        {
            public PrinterDependences()
            {
                Id = 0;
                PrintModesMap = new Dictionary<int, PrintModeDependences>();
            }

            public int Id { get; set; }

            public string Name { get; set; }

            public Dictionary<int, PrintModeDependences> PrintModesMap { get; set; }
        }
}
