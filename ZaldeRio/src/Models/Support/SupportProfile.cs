/*
 * Json.NET shape of a support profile: an owner, the issuer it is for, a domain and an application
 * number, plus orientation and support settings from the TrayData types. After Json.NET fills an
 * instance, the [OnDeserialized] hook sets the anchor valley spacing when it arrived as 0,
 * choosing the value from Application.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using TrayData;

namespace ZaldeRio.Models.Support {
  public class SupportProfile {

    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("isCustom")]
    public bool IsCustom { get; set; }

    [Required]
    [JsonProperty("plugin")]
    public ConnectivityIssuer Plugin { get; set; }

    [Required]
    [JsonProperty("owner")]
    public MIVOVEXUserModel Owner { get; set; }

    [JsonProperty("materialId", NullValueHandling = NullValueHandling.Ignore)]
    public string MaterialId { get; set; }

    [JsonProperty("isDefault", NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsDefault { get; set; }

    [Required]
    [JsonProperty("domain")]
    public Domain Domain { get; set; }

    [Required]
    [JsonProperty("application")]
    public int Application { get; set; }

    [JsonProperty("orientation")]
    public AutoRotationData Orientation { get; set; }

    [JsonProperty("support")]
    public SupportReqData Support { get; set; }

    /// <summary>
    /// Json.NET builds the object before setting members, so this default survives only when the
    /// JSON has no updatedAt, and then it holds the time the object was created.
    /// </summary>
    [JsonProperty("updatedAt")]
    public DateTime UpdatedAt { get; set; } = DateTime.UtcNow;

    /// <summary>
    /// Runs after Json.NET fills the object; if Support or its AnchorSettings is missing,
    /// nothing is set.
    /// </summary>
    [OnDeserialized]
    internal void OnDeserializedMethod(StreamingContext context) {

      if (this.Support == null || this.Support.AnchorSettings == null) {
        return;
      }
      // A nonzero spacing, such as 3, is kept as sent; only 0 counts as unset.
      if (this.Support.AnchorSettings.AnchorsCenterValleySpacingMM != 0) {
        return;
      }

      // Example: Application 11 with spacing 0 becomes 2, while Application 3 with spacing 0
      // becomes -1.
      switch (Application) {
        case 6:
        case 11:
        case 15:
        case 16:
          this.Support.AnchorSettings.AnchorsCenterValleySpacingMM = 2;
          break;
        default:
          this.Support.AnchorSettings.AnchorsCenterValleySpacingMM = -1;
          break;
      }

    }
  }
}
