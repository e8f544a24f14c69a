/*
 * Organization and printer lookup responses: GetOrganizationResponse unwraps "organization" into
 * an OriginOrganization with its member list, and GetPrinterResponse unwraps "printer".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZaldeRio.Models.Origin
{
    public class GetPrinterResponse
    {
        [JsonProperty("printer")]
        public Printer Printer { get; set; }
    }

    public class GetOrganizationResponse
    {
        [JsonProperty("organization")]
        public OriginOrganization Organization { get; set; }
    }

    public class OriginOrganization
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// A non-nullable int, so a missing key reads as 0, and it does not go through
        /// CustomIntConverter's float rounding.
        /// </summary>
        [JsonProperty("cureUnitLimit")]
        public int CureUnitLimit { get; set; }

        [JsonProperty("users")]
        public IEnumerable<OriginOrganizationUser> Users { get; set; }

    }

    public class OriginOrganizationUser
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }
    }

}
