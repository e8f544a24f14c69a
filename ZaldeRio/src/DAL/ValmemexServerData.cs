/*
 * Shape of the legacy VALMEMEX database JSON that LegacyDataMigrator deserializes; Defaults maps a
 * group key to a list of string dictionaries, the form UserAssetsDBService keeps defaults in.
 */
using System.Collections.Generic;
using ZaldeRio.Models.VALMEMEX;

namespace ZaldeRio.DAL
{
    public sealed class ValmemexServerData
    {
        public List<ValmemexMaterial> Materials { get; set; }
        public List<PrintProfile> PrintProfiles { get; set; }
        public List<PrintEnvelope> PrintEnvelops { get; set; }
        public List<ValmemexPrintSetup> PrintSetups { get; set; }
        public List<ValmemexPrinter> Printers { get; set; }

        public Dictionary<string, List<Dictionary<string, string>>> Defaults { get; set; }
    }
}
