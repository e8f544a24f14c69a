/*
 * User asset store: defaults looked up by issuer, group type and optional sub-group, two read-only
 * asset views, and setters taking lists of Valmemex materials, envelopes, printers, profiles and
 * setups, plus support profiles.
 */
using ZaldeRio.DAL;
using ZaldeRio.Models;
using ZaldeRio.Models.VALMEMEX;
using ZaldeRio.Models.Support;
using System.Collections.Generic;

namespace ZaldeRio.Interfaces
{
    public interface IUserAssetsDBService
    {
        /// <summary>
        /// Both sub-group parameters are optional and default to null; SetDefault takes the same
        /// key shape plus the value to store.
        /// </summary>
        string GetDefault(ConnectivityIssuer issuer, DefaultType defaultsGroupType, string subGroupKey = null, string subGroupId = null);

        void SetDefault(ConnectivityIssuer issuer, DefaultType defaultsGroupType, string value, string subGroupKey = null, string subGroupId = null);

        List<SupportProfile> GetSupportProfiles();

        /// <summary>
        /// MergedUserAssets and UserAssets are read-only here; the list setters below are the only
        /// way this contract offers to change the assets.
        /// </summary>
        UserAssets MergedUserAssets { get; }

        UserAssets UserAssets { get; }

        void SetValmemexMaterials(List<ValmemexMaterial> materials);

        void SetValmemexPrintEnvelops(List<PrintEnvelope> printEnvelops);

        void SetValmemexPrinters(List<ValmemexPrinter> printers);

        void SetValmemexPrintProfiles(List<PrintProfile> profiles);

        void SetValmemexPrintSetups(List<ValmemexPrintSetup> printSetups);

        void SetSupportProfiles(List<SupportProfile> supportProfiles);
    }
}
