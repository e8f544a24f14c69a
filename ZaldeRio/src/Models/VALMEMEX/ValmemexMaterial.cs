/*
 * Json.NET shape of a material, plus a default flag in MaterialFull, which is built from a plain
 * material through the copy constructor.
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
  public class ValmemexMaterial : ValmemexUserOwnedModel
  {
    [JsonProperty("id")]
    public string Id { get; set; }
    [JsonProperty("name")]
    public string Name { get; set; }
    [JsonProperty("shortName")]
    public string ShortName { get; set; }
    [JsonProperty("gapBetweenModels")]
    public double GapBetweenModels { get; set; }
    [JsonProperty("gapPrintBoundaries")]
    public double GapPrintBoundaries { get; set; }
    [JsonProperty("isCustom")]
    public bool IsCustom { get; set; }
    [JsonProperty("releaseDate")]
    public string ReleaseDate { get; set; }

    /// <summary>
    /// Value fields are copied directly, while Owner gets its own MIVOVEXUserModel copy, so editing
    /// the copy's owner leaves the source untouched; a null owner stays null.
    /// </summary>
    public ValmemexMaterial(ValmemexMaterial material)
    {
      Id = material.Id;
      Name = material.Name;
      ShortName = material.ShortName;
      IsCustom = material.IsCustom;
      GapBetweenModels = material.GapBetweenModels;
      GapPrintBoundaries = material.GapPrintBoundaries;
      ReleaseDate = material.ReleaseDate;
      Owner = material.Owner != null ? new MIVOVEXUserModel(material.Owner) : null;
    }

    /// <summary>
    /// Declaring the copy constructor removes the implicit parameterless one, so this restores it
    /// for code that creates an empty material.
    /// </summary>
    public ValmemexMaterial() { }
  }
  public class MaterialFull : ValmemexMaterial
  {
    [JsonProperty("isDefault")]
    public bool IsDefault { get; set; }

    public MaterialFull(ValmemexMaterial material, bool isDefault = false) : base (material)
    {
      IsDefault = isDefault;
    }
  }
}
