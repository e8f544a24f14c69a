/*
 * Json.NET shape of a user in which every member is nullable and null members are left out, so a
 * partly filled user writes only the fields it has.
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models
{
  [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
  public class MIVOVEXUserModel
  {
    [JsonProperty("userId", NullValueHandling = NullValueHandling.Ignore)]
    public int? UserId { get; set; }

    [JsonProperty("email", NullValueHandling = NullValueHandling.Ignore)]
    public string Email { get; set; }

    [JsonProperty("companyId", NullValueHandling = NullValueHandling.Ignore)]
    public int? CompanyId { get; set; }

    [JsonProperty("accountId", NullValueHandling = NullValueHandling.Ignore)]
    public int? AccountId { get; set; }

    [JsonProperty("fullName", NullValueHandling = NullValueHandling.Ignore)]
    public string FullName { get; set; }

    public MIVOVEXUserModel() { }

    /// <summary>
    /// Copies the five fields into a separate object that can be changed without touching the
    /// source; a null argument throws on the first read.
    /// </summary>
    public MIVOVEXUserModel(MIVOVEXUserModel user)
    {
      UserId = user.UserId;
      Email = user.Email;
      CompanyId = user.CompanyId;
      AccountId = user.AccountId;
      FullName = user.FullName;
    }
  }
}
