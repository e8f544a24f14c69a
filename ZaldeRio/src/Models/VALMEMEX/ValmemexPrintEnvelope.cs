/*
 * Print envelope types: a shared base with size, tolerance and flags, two forms that point at the
 * printer by id or embed the whole printer, and request and response wrappers keyed "envelops" or
 * "envelope".
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
  public class PrintEnvelopeBase : ValmemexUserOwnedModel
  {
    [JsonProperty("id")]
    public string Id { get; set; }
    [JsonProperty("name")]
    public string Name { get; set; }
    [JsonProperty("shortName")]
    public string ShortName { get; set; }
    [JsonProperty("dimensions")]
    public EnvelopeDimension Dimensions { get; set; }
    [JsonProperty("isCustom")]
    public bool IsCustom { get; set; }
    [JsonProperty("isDefault")]
    public bool IsDefault { get; set; }
    [JsonProperty("tolerance")]
    public int Tolerance { get; set; }
  }

  /// <summary>
  /// Refers to its printer only by PrinterId, the form the create and update requests carry.
  /// </summary>
  public class PrintEnvelope : PrintEnvelopeBase
  {
    [JsonProperty("printerId")]
    public string PrinterId { get; set; }
  }

  /// <summary>
  /// Carries the whole printer object in place of its id, as the full listing response returns it.
  /// </summary>
  public class PrintEnvelopeFull : PrintEnvelopeBase
  {
    [JsonProperty("printer")]
    public ValmemexPrinter Printer { get; set; }
  }

  public class EnvelopeDimension
  {
    [JsonProperty("length")]
    public int Length { get; set; }
    [JsonProperty("width")]
    public int Width { get; set; }
    [JsonProperty("height")]
    public int Height { get; set; }
  }

  /// <summary>
  /// Sends an array of envelopes under the key "envelops", the same key both list responses below
  /// read.
  /// </summary>
  public class CreatePrintEnvelope
  {
    [System.ComponentModel.DataAnnotations.Required]
    [JsonProperty("envelops")]
    public PrintEnvelope[] Envelops { get; set; }
  }

  public class UpdatePrintEnvelope
  {
    [System.ComponentModel.DataAnnotations.Required]
    [JsonProperty("envelope")]
    public PrintEnvelope Envelope { get; set; }
  }

  public class GetPrintEnvelopsFullResponse
  {
    [JsonProperty("envelops")]
    public System.Collections.Generic.IEnumerable<PrintEnvelopeFull> Envelops { get; set; }
  }

  public class GetPrintEnvelopsResponse
  {
    [JsonProperty("envelops")]
    public System.Collections.Generic.IEnumerable<PrintEnvelope> Envelops { get; set; }
  }

  public class GetPrintEnvelopeResponse
  {
    [JsonProperty("envelope")]
    public PrintEnvelope Envelope { get; set; }
  }
}
