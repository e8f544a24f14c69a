/*
 * Json.NET shape of the connection settings: which issuer is in use, several service URLs, and a
 * local-cloud switch.
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models
{
  public class ConnectivityModel
  {
    [JsonProperty("issuer")]
    public ConnectivityIssuer Issuer { get; set; }
    [JsonProperty("apiUrl")]
    public string ApiUrl { get; set; }
    [JsonProperty("reportUrl")]
    public string ReportUrl { get; set; }
    [JsonProperty("useLocalCloud")]
    public bool UseLocalCloud { get; set; }
    [JsonProperty("downloadCsvUrl")]
    public string DownloadCsvUrl { get; set; }
    [JsonProperty("firebaseBucketUrl")]
    public string FirebaseBucketUrl { get; set; }

    public override string ToString()
    {
      // Only Issuer reaches the text. P3 gives "P3", SLA gives "SLA", and any other enum value,
      // including a number cast to the enum, gives "Unknown".
      switch (Issuer)
      {
        case ConnectivityIssuer.P3:
          return "P3";
        case ConnectivityIssuer.SLA:
          return "SLA";
        default:
          return "Unknown";
      }
    }
  }
}
