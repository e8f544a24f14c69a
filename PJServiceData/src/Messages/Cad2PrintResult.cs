/*
 * Material and support entries as plain data objects, serialized by Json.NET; the support type
 * keeps the material shape unchanged.
 */
using RGBAColor = PJService.Data.RGBAColor;

namespace PJService.Data.Messages
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;

    /// <summary>
    /// Property names are written in camelCase, so DisplayName serializes as "displayName".
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class Cad2PrintMaterial
    {
        /// <summary>
        /// With no parameterless constructor, Json.NET builds instances through this one, matching
        /// JSON keys to parameter names.
        /// </summary>
        public Cad2PrintMaterial(int id, string name, string displayName, RGBAColor color)
        {
            this.Name = name;
            this.Color = color;
            this.DisplayName = displayName;
            this.Id = id;
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public RGBAColor Color { get; set; }
    }

    /// <summary>
    /// Adds nothing beyond Cad2PrintMaterial, so it differs only in type.
    /// </summary>
    public class Cad2PrintSupport : Cad2PrintMaterial
    {
        public Cad2PrintSupport(int id, string name, string displayName, RGBAColor color) : base(id, name, displayName, color)
        {
        }
    }
}
