/*
 * Reads and writes the current caller's UserAssets through IDbService, taking the user id and
 * connectivity issuer from the request headers held in HttpRequestMetadata. The header issuer
 * picks the P3 or SLA section for support profiles, while the defaults methods take the issuer as
 * an argument. Defaults are lists of string dictionaries stored under a fixed key per DefaultType,
 * and SetDefault edits them in place before saving the whole record. The Set* list methods copy
 * the loaded record, replace one list, and save the copy under the same user id.
 */
using ZaldeRio.Common;
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using ZaldeRio.Models.VALMEMEX;
using ZaldeRio.Models.Support;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZaldeRio.DAL
{
    public class UserAssetsDBService : IUserAssetsDBService
    {
        private readonly HttpRequestMetadata _httpRequestMetadata;
        private readonly IDbService _dbService;
        /// <summary>
        /// Only these six DefaultType values are supported; any other makes GetDefault return null
        /// and SetDefault do nothing.
        /// </summary>
        private readonly Dictionary<DefaultType, string> _defaultsMap = new Dictionary<DefaultType, string>();

        public UserAssetsDBService(HttpRequestMetadata httpRequestMetadata, IDbService dbService)
        {
            _httpRequestMetadata = httpRequestMetadata ?? throw new ArgumentNullException(nameof(httpRequestMetadata));
            _dbService = dbService ?? throw new ArgumentNullException(nameof(dbService));

            _defaultsMap.Add(DefaultType.Material, "material");
            _defaultsMap.Add(DefaultType.PrintEnvelope, "printEnvelope");
            _defaultsMap.Add(DefaultType.PrintProfile, "printProfile");
            _defaultsMap.Add(DefaultType.SupportProfile, "supportProfile");
            _defaultsMap.Add(DefaultType.PrintSetup, "printSetup");
            _defaultsMap.Add(DefaultType.CureUnit, "cureUnit");
        }

        /// <summary>
        /// Null when the metadata or headers are missing; that null is then the key passed to
        /// IDbService.
        /// </summary>
        public string MIVOVEXUserId => _httpRequestMetadata?.Headers?.GetMIVOVEXUserId();
        /// <summary>
        /// Unknown when the headers cannot supply an issuer, which GetSupportProfiles answers with
        /// null.
        /// </summary>
        public ConnectivityIssuer Issuer => _httpRequestMetadata?.Headers?.GetConnectivityIssuer() ?? ConnectivityIssuer.Unknown;

        /// <summary>
        /// Returns null, not an empty list, for issuers other than P3 and SLA.
        /// </summary>
        public List<SupportProfile> GetSupportProfiles()
        {
            if (Issuer == ConnectivityIssuer.P3)
            {
                return UserAssets.P3.SupportProfiles;
            }

            if (Issuer == ConnectivityIssuer.SLA)
            {
                return UserAssets.SLA.SupportProfiles;
            }

            return null;
        }

        /// <summary>
        /// This and UserAssets call IDbService on every read; a missing record yields a new empty
        /// UserAssets, never null.
        /// </summary>
        public UserAssets MergedUserAssets => _dbService.GetMergedUserAssets(MIVOVEXUserId) ?? new UserAssets();

        public UserAssets UserAssets => _dbService.GetUserAssets(MIVOVEXUserId) ?? new UserAssets();

        /// <summary>
        /// Two lookups are possible. With no subGroupKey, the VALMEMEX_ID of the first list entry
        /// is the default; with one, the entry whose subGroupKey value equals subGroupId is used.
        /// For example, SLA Material with subGroupKey PRINTER_ID and subGroupId "p1" finds
        /// {PRINTER_ID:"p1", VALMEMEX_ID:"m9"} and returns "m9". A missing group key leaves the
        /// list empty, so the result is null.
        /// </summary>
        public string GetDefault(ConnectivityIssuer issuer, DefaultType defaultsGroupType, string subGroupKey = null, string subGroupId = null)
        {
            if (!_defaultsMap.ContainsKey(defaultsGroupType))
            {
                return null;
            }

            var defaultKey = _defaultsMap[defaultsGroupType];
            var defaults = new List<Dictionary<string, string>>();

            // Issuers other than P3 and SLA give a null dictionary, which every later check treats
            // as no default.
            var defaultsDictionary = issuer switch
            {
                ConnectivityIssuer.P3 => UserAssets.P3.Defaults,
                ConnectivityIssuer.SLA => UserAssets.SLA.Defaults,
                _ => null
            };

            if (subGroupKey == null && defaultsDictionary?.ContainsKey(defaultKey) == true)
            {
                var defaultActual = defaultsDictionary[defaultKey]?.ElementAtOrDefault(0);

                return defaultActual?[ValmemexConsts.VALMEMEX_ID];
            }

            if (defaultsDictionary?.ContainsKey(defaultKey) == true && defaultsDictionary[defaultKey].Any(element => element[subGroupKey] == subGroupId))
            {
                defaults = defaultsDictionary[defaultKey];
            }

            if (defaults == null)
            {
                return null;
            }

            var element = defaults.Find(element => element[subGroupKey] == subGroupId);
            if (element == null || !element.ContainsKey(ValmemexConsts.VALMEMEX_ID))
            {
                return null;
            }

            return element[ValmemexConsts.VALMEMEX_ID];
        }

        /// <summary>
        /// Acts as a toggle: setting the value already stored removes that entry, a different value
        /// overwrites it, and a missing entry is added. With default "m1", passing "m1" clears it
        /// and passing "m2" makes it "m2". An empty value, unmapped type or unsupported issuer
        /// saves nothing.
        /// </summary>
        public void SetDefault(ConnectivityIssuer issuer, DefaultType defaultType, string value, string idType = null, string id = null)
        {
            // based on issuer we refer to different type of defaults
            // and we should avoid setting default incase of any conditional failues
            if (UserAssets == null
                || !_defaultsMap.ContainsKey(defaultType)
                || string.IsNullOrEmpty(value))
            {
                return;
            }

            var defaultKey = _defaultsMap[defaultType];
            // Read once and reused, because each UserAssets read goes back to IDbService; the
            // edits below must land in the object that is saved at the end.
            var userAssets = UserAssets;

            var defaultsDictionary = issuer switch
            {
                ConnectivityIssuer.P3 => userAssets.P3.Defaults,
                ConnectivityIssuer.SLA => userAssets.SLA.Defaults,
                _ => null
            };

            if (defaultsDictionary == null)
            {
                return;
            }

            var keyDoesNotExist = defaultsDictionary
                .Keys.Any(dicKey => dicKey == defaultKey) == false;

            if (keyDoesNotExist)
            {
                // Creates the group list on first use so the branches below can index it.
                defaultsDictionary.Add(defaultKey, new List<Dictionary<string, string>>());
            }

            // Reusing existing material default
            if (idType == null)
            {
                // Without idType, only entry 0 is treated as the default, whatever else the list
                // holds.
                if (defaultsDictionary[defaultKey].Count > 0)
                {
                    var material = defaultsDictionary[defaultKey][0];
                    if (material[ValmemexConsts.VALMEMEX_ID] == value)
                    {
                        defaultsDictionary[defaultKey].Remove(material);
                    }
                    else
                    {
                        material[ValmemexConsts.VALMEMEX_ID] = value;
                    }
                }
                else
                {
                    defaultsDictionary[defaultKey].Add(new Dictionary<string, string> { { ValmemexConsts.VALMEMEX_ID, value } });
                }
            }
            else
            {
                // idType is used only to match existing entries.
                var element = defaultsDictionary[defaultKey].Find(element => element[idType] == id);

                if (element != null)
                {
                    if (element[ValmemexConsts.VALMEMEX_ID] == value)
                    {
                        defaultsDictionary[defaultKey].Remove(element);
                    }
                    else
                    {
                        element[ValmemexConsts.VALMEMEX_ID] = value;
                    }
                }
                else
                {
                    // New scoped entries are keyed by PRINTER_ID and VALMEMEX_ID, so GetDefault
                    // finds them when called with PRINTER_ID as subGroupKey.
                    defaultsDictionary[defaultKey].Add(new Dictionary<string, string> { { ValmemexConsts.PRINTER_ID, id }, { ValmemexConsts.VALMEMEX_ID, value } });
                }
            }

            // The whole record is saved under the header's user id.
            _dbService.SaveChanges(MIVOVEXUserId, userAssets);
        }

        public void SetValmemexMaterials(List<ValmemexMaterial> materials)
        {
            if (UserAssets != null)
            {
                // The nested initializer sets Materials on the SLA object of the new copy rather
                // than creating a new SLA; the other Set* list methods follow the same pattern.
                var modifiedUserAssets = new UserAssets(UserAssets)
                {
                    SLA =
                    {
                        Materials = materials
                    }
                };

                _dbService.SaveChanges(MIVOVEXUserId, modifiedUserAssets);
            }
        }

        public void SetValmemexPrintEnvelops(List<PrintEnvelope> printEnvelops)
        {
            if (UserAssets != null)
            {
                var modifiedUserAssets =
                    new UserAssets(UserAssets)
                    {
                        SLA =
                        {
                            PrintEnvelops = printEnvelops
                        }
                    };

                _dbService.SaveChanges(MIVOVEXUserId, modifiedUserAssets);
            }
        }

        public void SetValmemexPrinters(List<ValmemexPrinter> printers)
        {
            if (UserAssets != null)
            {
                var modifiedUserAssets =
                    new UserAssets(UserAssets)
                    {
                        SLA =
                        {
                            Printers = printers
                        }
                    };

                _dbService.SaveChanges(MIVOVEXUserId, modifiedUserAssets);
            }
        }

        public void SetValmemexPrintProfiles(List<PrintProfile> profiles)
        {
            if (UserAssets != null)
            {
                var modifiedUserAssets =
                    new UserAssets(UserAssets)
                    {
                        SLA =
                        {
                            PrintProfiles = profiles
                        }
                    };

                _dbService.SaveChanges(MIVOVEXUserId, modifiedUserAssets);
            }
        }

        public void SetValmemexPrintSetups(List<ValmemexPrintSetup> printSetups)
        {
            if (UserAssets != null)
            {
                var modifiedUserAssets =
                    new UserAssets(UserAssets)
                    {
                        SLA =
                        {
                            PrintSetups = printSetups
                        }
                    };

                _dbService.SaveChanges(MIVOVEXUserId, modifiedUserAssets);
            }
        }

        public void SetSupportProfiles(List<SupportProfile> supportProfiles)
        {
            if (UserAssets != null)
            {
                var modifiedUserAssets = new UserAssets(UserAssets);

                // For any other issuer, the copy is saved unchanged.
                if (Issuer == ConnectivityIssuer.SLA)
                {
                    modifiedUserAssets.SLA.SupportProfiles = supportProfiles;
                }
                else if (Issuer == ConnectivityIssuer.P3)
                {
                    modifiedUserAssets.P3.SupportProfiles = supportProfiles;
                }

                _dbService.SaveChanges(MIVOVEXUserId, modifiedUserAssets);
            }
        }
    }
}
