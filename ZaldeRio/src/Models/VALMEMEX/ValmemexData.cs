/*
 * Groups the catalogue lists Json.NET reads from one payload: materials, envelopes with their
 * printers, print setups, printers, print profiles and support profiles. Each list stays null when
 * its key is missing.
 */
using Newtonsoft.Json;
using ZaldeRio.Models.Support;
using System.Collections.Generic;

namespace ZaldeRio.Models.VALMEMEX
{
  public class ValmemexData
  {
    [JsonProperty("materials")]
    public IEnumerable<ValmemexMaterial> Materials { get; set; }

    [JsonProperty("envelopes")]
    public IEnumerable<PrintEnvelopeFull> Envelopes { get; set; }
    [JsonProperty("printSetups")]
    public IEnumerable<ValmemexPrintSetupFull> PrintSetups { get; set; }
    [JsonProperty("printers")]
    public IEnumerable<ValmemexPrinter> Printers { get; set; }
    [JsonProperty("printProfiles")]
    public IEnumerable<PrintProfileFull> PrintProfiles { get; set; }
    [JsonProperty("supportProfiles")]
    public IEnumerable<SupportProfile> SupportProfiles { get; set; }
  }
}
