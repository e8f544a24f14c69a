using Newtonsoft.Json;
using ZaldeRio.Common;
using System;

namespace ZaldeRio.Models.VALMEMEX {
  /// <summary>
  /// Base for entries that carry an owner and can be filtered per user.
  /// </summary>
  public class ValmemexUserOwnedModel {
    [JsonProperty("owner", NullValueHandling = NullValueHandling.Ignore)]
    public MIVOVEXUserModel Owner { get; set; }

    /// <summary>
    /// Keeps entries with no owner, entries owned by ValmemexConsts.BRISAVIA_FULL_NAME, entries with
    /// owner id 0, and the given user's own entries; a null UserId matches none of the id checks.
    /// </summary>
    public static Predicate<ValmemexUserOwnedModel> GetUserEntriesFilter(int userId) {
      return (ValmemexUserOwnedModel entry) => (entry.Owner == null || entry.Owner.FullName == ValmemexConsts.BRISAVIA_FULL_NAME || entry.Owner.UserId == 0 || entry.Owner.UserId == userId);
    }
  }
}
