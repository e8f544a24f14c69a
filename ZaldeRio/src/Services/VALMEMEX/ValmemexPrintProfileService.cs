/*
 * Manages print profiles in the user asset store through IUserAssetsDBService and wraps each
 * outcome in GenericAPIResponse. Listing, setting a default and lookup read MergedUserAssets, and
 * listing pairs each profile with its printer and material from the other two services. Create,
 * update and delete start from UserAssets and write back with SetValmemexPrintProfiles. Only
 * profiles marked IsCustom can be updated or deleted, and deleting can first remove the print
 * setups that use those profiles.
 */
using Common.Shared;
using ZaldeRio.Common;
using ZaldeRio.DAL;
using ZaldeRio.Interfaces;
using ZaldeRio.Interfaces.VALMEMEX;
using ZaldeRio.Models;
using ZaldeRio.Models.VALMEMEX;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZaldeRio.Services.VALMEMEX
{
    public class ValmemexPrintProfileService : IValmemexPrintProfileService
    {

        private readonly IUserAssetsDBService _dbService;
        private readonly IValmemexMaterialService _materialService;
        private readonly IValmemexPrinterService _printerService;
        /// <summary>
        /// Wrapped in Lazy, so the print setup service is only obtained when Value is first read.
        /// In this class that happens only in DeleteProfiles with includeLinked set.
        /// </summary>
        private readonly Lazy<IValmemexPrintSetupService> _printSetupsService;

        /// <summary>
        /// Every dependency is required. A null argument throws ArgumentNullException at
        /// construction rather than failing at first use.
        /// </summary>
        public ValmemexPrintProfileService(IUserAssetsDBService dbService, IValmemexMaterialService materialService, IValmemexPrinterService printerService, Lazy<IValmemexPrintSetupService> printSetupsService)
        {
            _dbService = dbService ?? throw new ArgumentNullException(nameof(dbService));
            _materialService = materialService ?? throw new ArgumentNullException(nameof(materialService));
            _printerService = printerService ?? throw new ArgumentNullException(nameof(printerService));
            _printSetupsService = printSetupsService ?? throw new ArgumentNullException(nameof(printSetupsService));
        }

        public GenericAPIResponse<GetPrintProfilesFullResponse> GetPrintProfiles(string[] profileNames = null, Predicate<PrintProfileFull> filter = null)
        {
            var profiles = _dbService.MergedUserAssets.SLA.PrintProfiles;
            // A null or empty profileNames means all profiles. Otherwise the entries are matched
            // against each profile's Id. Each kept profile is paired with its printer and
            // material, looked up by PrinterId and MaterialId.
            var fulls = (profileNames == null || profileNames.Length == 0 ? profiles : profiles.FindAll(m => profileNames.Contains(m.Id)))
                .Select(profile => new PrintProfileFull(profile, _printerService.FindPrinterById(profile.PrinterId), _materialService.FindMaterialById(profile.MaterialId))).ToList();

            // The predicate runs after the printer and material lookups, so it can test them, and
            // every profile has already been looked up before filtering.
            if (filter != null)
            {
                fulls = fulls.FindAll(filter);
            }
            // No match, whether caused by the names or by the filter, is reported as a failure
            // rather than as a successful empty list.
            if (fulls.IsNullOrEmpty())
            {
                return GenericAPIResponse<GetPrintProfilesFullResponse>.Failed("unable to get print profiles");
            }

            return GenericAPIResponse<GetPrintProfilesFullResponse>.Success(new GetPrintProfilesFullResponse()
            {
                Profiles = fulls
            });

        }

        public GenericAPIResponse<GetPrintProfilesResponse> CreateProfile(CreatePrintProfile profileData)
        {
            if (profileData == null)
            {
                return GenericAPIResponse<GetPrintProfilesResponse>.Failed("missing print profiles to create");
            }
            var existingProfiles = _dbService.UserAssets.SLA.PrintProfiles;
            var newProfiles = new List<PrintProfile>();
            // Ids are checked only against profiles already stored. An incoming profile whose Id
            // already exists is skipped without error and left out of the response.
            foreach (var profile in profileData.Profiles)
            {
                if (string.IsNullOrEmpty(profile.Id))
                {
                    // The new id is written onto the caller's own object, so the caller sees it
                    // too.
                    profile.Id = Guid.NewGuid().ToString();
                }
                if (existingProfiles.Find(m => m.Id == profile.Id) == null)
                {
                    newProfiles.Add(profile);
                }
            }

            // Builds a new list instead of appending to existingProfiles, and stores it even when
            // newProfiles is empty.
            var combined = existingProfiles.Concat(newProfiles).ToList();
            _dbService.SetValmemexPrintProfiles(combined);
            return GenericAPIResponse<GetPrintProfilesResponse>.Success(new GetPrintProfilesResponse()
            {
                Profiles = newProfiles
            });
        }

        public GenericAPIResponse<GetPrintProfileResponse> UpdateProfiles(PrintProfile profile)
        {
            if (profile == null)
            {
                return GenericAPIResponse<GetPrintProfileResponse>.Failed("UpdateProfilesAsync: no print profile object supplied.");
            }
            var profiles = _dbService.UserAssets.SLA.PrintProfiles;
            var p = profiles.FirstOrDefault(m => m.Id == profile.Id);
            if (p == null)
            {
                return GenericAPIResponse<GetPrintProfileResponse>.Failed("UpdateProfilesAsync: print profile not found.");
            }
            // A non-custom profile is refused before anything is removed, so the stored list stays
            // unchanged on every failure path.
            if (p.IsCustom == false)
            {
                return GenericAPIResponse<GetPrintProfileResponse>.Failed("UpdateProfilesAsync: cannot update private print profile.");
            }
            if (!profiles.Remove(p))
            {
                return GenericAPIResponse<GetPrintProfileResponse>.Failed("UpdateProfilesAsync: cannot remove print profile.");
            }
            // Removing and then appending moves the updated profile to the end of the list. That
            // same list object is then handed to SetValmemexPrintProfiles.
            PrintProfile newProfile = new PrintProfile(profile);
            profiles.Add(newProfile);
            _dbService.SetValmemexPrintProfiles(profiles);
            return GenericAPIResponse<GetPrintProfileResponse>.Success(
                new GetPrintProfileResponse()
                {
                    Profile = newProfile
                });
        }

        public GenericAPIResponse<GetPrintProfilesResponse> DeleteProfiles(string[] profileIds = null, bool includeLinked = true)
        {
            if (profileIds.IsNullOrEmpty())
            {
                return GenericAPIResponse<GetPrintProfilesResponse>.Failed("DeleteProfilesAsync: no print profile ids passed.");
            }
            List<PrintProfile> profiles = _dbService.UserAssets.SLA.PrintProfiles;
            // Keeps only ids that match a stored custom profile. Example: with ids a, b and x,
            // where a is custom, b is not and x is unknown, only a remains, so linked setups are
            // looked up and removed for a alone.
            profileIds = profileIds.Where(id => profiles.Any(p => p.Id == id && p.IsCustom)).ToArray();
            if (includeLinked)
            {
                // Runs before any profile is removed. If the lookup fails, the method returns
                // early and no profile is deleted.
                var printSetupsResult = _printSetupsService.Value.GetPrintSetups(filter: printSetup => profileIds.Contains(printSetup.PrintProfileFull.Id));
                if (!printSetupsResult.IsSuccess) { return GenericAPIResponse<GetPrintProfilesResponse>.Failed("Failed at GetPrintSetups Ex:" + printSetupsResult.Errors.Message); }
                if (printSetupsResult?.Data?.PrintSetups?.Count() > 0)
                {
                    var jobIds = printSetupsResult.Data.PrintSetups.Select(setup => setup.Id).ToArray();
                    _printSetupsService.Value.DeletePrintSetups(jobIds);
                }
            }
            foreach (var profileId in profileIds)
            {
                var profile = profiles.FirstOrDefault(m => m.Id == profileId);
                if (profile != null && profile.IsCustom)
                {
                    profiles.Remove(profile);
                }
            }

            _dbService.SetValmemexPrintProfiles(profiles);
            // On success the response always carries an empty list, not the deleted profiles.
            return GenericAPIResponse<GetPrintProfilesResponse>.Success(new GetPrintProfilesResponse()
            {
                Profiles = new List<PrintProfile>()
            });
        }

        public GenericAPIResponse<bool> SetAsDefault(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return GenericAPIResponse<bool>.Failed("No Printer Profile Id passed");
            }
            // Searches MergedUserAssets, the same view that GetPrintProfiles and
            // FindPrintProfileById read.
            var final_profiles = _dbService.MergedUserAssets.SLA.PrintProfiles;
            var profile = final_profiles.Find(p => p.Id == id);
            if (profile == null)
            {
                return GenericAPIResponse<bool>.Failed("Printer Profile not found");
            }
            // Passes the profile's PrinterId, paired with ValmemexConsts.PRINTER_ID, along with
            // the profile id itself.
            _dbService.SetDefault(ConnectivityIssuer.SLA, DefaultType.PrintProfile, id, ValmemexConsts.PRINTER_ID, profile.PrinterId);
            return GenericAPIResponse<bool>.Success(true);
        }

        public PrintProfile FindPrintProfileById(string id)
        {
            // Returns null when no profile has the id, instead of a failure response.
            return _dbService.MergedUserAssets.SLA.PrintProfiles.FirstOrDefault(profile => profile.Id == id);
        }
    }
}
