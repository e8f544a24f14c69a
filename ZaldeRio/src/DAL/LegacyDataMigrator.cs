/*
 * Moves two legacy stores into per-user UserAssets records held by IDbService: a support-profiles
 * JSON file keyed by user id and issuer, and the VALMEMEX server database. RunMigration runs both
 * steps whenever either legacy file exists. Each step deletes its source file and folder only
 * after all records are saved. Each step also logs and swallows any exception, so a failed step
 * leaves its files in place to be retried on a later run.
 */
using Common.LoggerWrapper;
using Common.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZaldeRio.Common;
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using ZaldeRio.Models.VALMEMEX;
using ZaldeRio.Models.Support;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;

namespace ZaldeRio.DAL
{
    public class LegacyDataMigrator
    {
        private readonly IDbService _dbService;

        /// <summary>
        /// Built at construction; a missing SupportProfilesDB app setting makes Path.Combine throw
        /// ArgumentNullException there.
        /// </summary>
        private readonly string supportProfilesDbPath = Path.Combine(CommonConsts.PERSISTENT_RESOURCES_PATH, "SupportProfiles"
            , ConfigurationManager.AppSettings["SupportProfilesDB"]);

        public bool MigrationRequired => File.Exists(supportProfilesDbPath) ||
                                         File.Exists(Path.Combine(ValmemexConsts.ValmemexDbFolderPath, ValmemexConsts.ValmemexDbFileName));

        public LegacyDataMigrator(IDbService dbService)
        {
            _dbService = dbService ?? throw new ArgumentNullException(nameof(dbService));
        }

        public void RunMigration()
        {
            // If only one legacy file exists, the other step fails to open its file; that error is
            // logged and that step does nothing.
            if (MigrationRequired)
            {
                MigrateSupportProfiles();
                MigrateVALMEMEXAssets();
            }
        }

        private void MigrateSupportProfiles()
        {
            try
            {
                // FileShare.None keeps other openers out while the file is read.
                using (var stream = new FileStream(supportProfilesDbPath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    var json = new StreamReader(stream).ReadToEnd();
                    var SupportProfilesDbJson = JObject.Parse(json);

                    // Each top-level property key has the form userId_issuer, so "42_SLA" gives
                    // user "42" and issuer SLA; its value is the profile array.
                    foreach (var supportProfiles in SupportProfilesDbJson)
                    {
                        var ids = supportProfiles.Key.Split('_');

                        // Keys without exactly one underscore, such as "42" or "4_2_SLA", are
                        // logged and skipped.
                        if (ids.Length != 2)
                        {
                            Logger.Instance.Error("Failed to parse private support profiles");

                            continue;
                        }

                        var userId = ids[0];

                        // This Enum.TryParse overload is case-sensitive and also accepts numeric
                        // text.
                        if (!Enum.TryParse(ids[1], out ConnectivityIssuer issuer))
                        {
                            Logger.Instance.Error("Failed to parse issuer");

                            continue;
                        }

                        var profilesJson = supportProfiles.Value;

                        // Empty values write nothing for that key.
                        if (!profilesJson.HasValues)
                        {
                            continue;
                        }

                        var listOfSupportProfile = profilesJson.ToObject<List<SupportProfile>>();

                        // Loading the existing record keeps the user's other assets.
                        if (!_dbService.TryGetValue(userId, out var userAssets))
                        {
                            userAssets = new UserAssets();
                        }

                        // Only the SLA and P3 lists are replaced; for any other parsed issuer, the
                        // loaded or new record is saved unchanged.
                        if (issuer == ConnectivityIssuer.SLA)
                        {
                            userAssets.SLA.SupportProfiles = listOfSupportProfile;
                        }

                        if (issuer == ConnectivityIssuer.P3)
                        {
                            userAssets.P3.SupportProfiles = listOfSupportProfile;
                        }

                        // Saved per key and by assignment, so keys already saved before an
                        // exception are overwritten with the same lists on a retry.
                        _dbService.SaveChanges(userId, userAssets);
                    }
                }

                // After success
                File.Delete(supportProfilesDbPath);
                Directory.Delete(Path.Combine(CommonConsts.PERSISTENT_RESOURCES_PATH, "SupportProfiles"), true);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Failed to migrate legacy support profiles to user assets json.", ex);
            }
        }

        private void MigrateVALMEMEXAssets()
        {
            try
            {
                // Collects items with no owner or owner id 0, plus the legacy Defaults; it is
                // never saved by itself, only merged into each user's record.
                var unassignedData = new UserAssets();

                // Working copies keyed by user id text; nothing is written to the DB until all
                // four groupings are done.
                var usersVALMEMEXLocalData = new Dictionary<string, UserAssets>();

                using (var stream = new FileStream(ValmemexConsts.ValmemexDbPath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    var json = new StreamReader(stream).ReadToEnd();
                    ValmemexServerData valmemexData = JsonConvert.DeserializeObject<ValmemexServerData>(json);

                    Logger.Instance.Info("VALMEMEX legacy DB imported successfully.");

                    // A null result (the JSON literal null) returns inside the try, before the
                    // deletes, so the legacy files remain.
                    if (valmemexData == null)
                    {
                        return;
                    }

                    // Grouping by Owner?.UserId puts ownerless items under a null key, which the
                    // helpers route to unassignedData.
                    valmemexData.Materials.GroupBy(material => material.Owner?.UserId).ForEach(group =>
                    {
                        var userId = group.Key;
                        var userAssets = UserAssetsByUserIdOrFromDB(userId);

                        userAssets.SLA.Materials.AddRange(group.ToArray());

                        SetUserAssetByUserId(userId, userAssets);
                    });

                    valmemexData.PrintSetups.GroupBy(printSetups => printSetups.Owner?.UserId)
                        .ForEach(group =>
                        {
                            var userId = group.Key;
                            var userAssets = UserAssetsByUserIdOrFromDB(userId);

                            userAssets.SLA.PrintSetups.AddRange(group.ToArray());

                            SetUserAssetByUserId(userId, userAssets);
                        });

                    valmemexData.PrintProfiles.GroupBy(printProfile => printProfile.Owner?.UserId).ForEach(group =>
                    {
                        var userId = group.Key;
                        var userAssets = UserAssetsByUserIdOrFromDB(userId);

                        userAssets.SLA.PrintProfiles.AddRange(group.ToArray());

                        SetUserAssetByUserId(userId, userAssets);
                    });

                    valmemexData.PrintEnvelops.GroupBy(envelope => envelope.Owner?.UserId).ForEach(group =>
                    {
                        var userId = group.Key;
                        var userAssets = UserAssetsByUserIdOrFromDB(userId);

                        userAssets.SLA.PrintEnvelops.AddRange(group.ToArray());

                        SetUserAssetByUserId(userId, userAssets);
                    });

                    // Defaults go only into the unassigned bucket; a missing value is replaced by
                    // an empty dictionary.
                    unassignedData.SLA.Defaults = valmemexData.Defaults ??
                                                  new Dictionary<string, List<Dictionary<string, string>>>();

                    // Only users who own at least one item are saved; when no item has an owner,
                    // nothing is written, but the files are still deleted.
                    usersVALMEMEXLocalData.ForEach(keyValue =>
                    {
                        UserAssets mergedUserAssets = UserAssets.Merge(keyValue.Value, unassignedData);

                        _dbService.SaveChanges(keyValue.Key, mergedUserAssets);
                    });
                }

                // After success
                File.Delete(ValmemexConsts.ValmemexDbPath);
                Directory.Delete(ValmemexConsts.ValmemexDbFolderPath, true);

                // Lookup order is the unassigned bucket for null or 0, then the working copy, then
                // the DB record, else a new record. Checking the working copy first lets one
                // user's materials, setups, profiles and envelopes pile into one object; for
                // example, owner 7 with a material and a print setup ends with both under key "7".
                UserAssets UserAssetsByUserIdOrFromDB(int? userId)
                {
                    if (userId == null || userId == 0)
                    {
                        return unassignedData;
                    }

                    if (usersVALMEMEXLocalData.TryGetValue(userId.ToString(), out var userAssets))
                    {
                        return userAssets;
                    }

                    if (_dbService.TryGetValue(userId.ToString(), out UserAssets userAssetsDB))
                    {
                        return userAssetsDB;
                    }

                    return new UserAssets();
                }

                void SetUserAssetByUserId(int? userId, UserAssets assets)
                {
                    if (userId == null || userId == 0)
                    {
                        // Replaces the bucket reference, so later groups and the final merge see
                        // the updated object.
                        unassignedData = assets;

                        return;
                    }

                    usersVALMEMEXLocalData[userId.ToString()] = assets;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Failed to migrate legacy valmemex data to user assets json.", ex);
            }
        }
    }
}
