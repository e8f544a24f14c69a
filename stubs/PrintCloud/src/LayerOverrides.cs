// Stands in for the print cloud (the GraphQL service behind the Origin routes and the ORIGIN driver): per-layer override files (CSV).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace PrintCloud
{
    /// <summary>
    /// A header line naming the fields (layerIndex first, then e.g. exposureDuration, speed), then one
    /// line of numbers per overridden layer; an empty cell leaves that field out.
    /// </summary>
    public static class LayerOverrides
    {
        public static List<JObject> Read(string csv)
        {
            var lines = csv.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length == 0)
            {
                throw new GraphQLException("The layer overrides file is empty.");
            }

            var header = lines[0].Split(',').Select(h => h.Trim()).ToArray();
            if (header[0] != "layerIndex")
            {
                throw new GraphQLException("The layer overrides file must start with a layerIndex column.");
            }

            var layers = new List<JObject>();
            foreach (var line in lines.Skip(1))
            {
                var cells = line.Split(',');
                var layer = new JObject();
                for (int i = 0; i < header.Length && i < cells.Length; i++)
                {
                    var cell = cells[i].Trim();
                    if (cell.Length == 0)
                    {
                        continue;
                    }

                    if (!double.TryParse(cell, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                    {
                        throw new GraphQLException($"'{cell}' in column {header[i]} is not a number.");
                    }

                    layer[header[i]] = i == 0 ? (JToken)(long)number : number;
                }

                layers.Add(layer);
            }

            return layers;
        }

        public static string Write(JArray layers)
        {
            var columns = new List<string> { "layerIndex" };
            columns.AddRange(layers.OfType<JObject>().SelectMany(l => l.Properties().Select(p => p.Name)).Where(n => n != "layerIndex").Distinct());
            var text = new StringBuilder(string.Join(",", columns)).Append('\n');
            foreach (var layer in layers.OfType<JObject>())
            {
                text.Append(string.Join(",", columns.Select(c => layer[c] == null ? string.Empty : Convert.ToString(((JValue)layer[c]).Value, CultureInfo.InvariantCulture)))).Append('\n');
            }

            return text.ToString();
        }
    }
}
