/*
 * Manages support profiles held by a user-assets database service. Add, Update, Delete and GetById
 * read the whole stored list, change it in memory and write the full list back with
 * SetSupportProfiles. GetAll and SetAsDefault read a separate per-issuer view, MergedUserAssets,
 * and recognise only the SLA and P3 issuers. GetAll marks the profile matching that issuer's
 * stored default and then passes the list through the transformation service. Only custom profiles
 * can be updated or deleted.
 */
using Common.Shared;
using Newtonsoft.Json;
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using ZaldeRio.Models.Support;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZaldeRio.Services
{
    public class SupportProfileService : ISupportProfileService
    {
        private readonly IUserAssetsDBService _dbService;
        private readonly ISupportProfileTransformationService _transformationService;

        public SupportProfileService(IUserAssetsDBService dbService, ISupportProfileTransformationService transformationService)
        {
            _dbService = dbService ?? throw new ArgumentNullException(nameof(dbService));
            _transformationService = transformationService ?? throw new ArgumentNullException(nameof(transformationService));
        }

        public GenericAPIResponse<SupportProfile> Add(SupportProfile supportProfile, string userIdentifier, ConnectivityIssuer issuer)
        {
            if (supportProfile == null)
                return GenericAPIResponse<SupportProfile>.Failed("missing support profile");

            var supportProfiles = _dbService.GetSupportProfiles();
            var existingProfile = supportProfiles?.Find(p => p.Id == supportProfile.Id);
            // An id that is already stored leaves the list unchanged, and the caller's object is
            // returned as passed. An id that is null or unknown is replaced by a new GUID, and the
            // profile is appended.
            if (existingProfile == null)
            {
                supportProfile.Id = Guid.NewGuid().ToString();
                supportProfiles.Add(supportProfile);
            }

            _dbService.SetSupportProfiles(supportProfiles);

            return GenericAPIResponse<SupportProfile>.Success(supportProfile);
        }

        public GenericAPIResponse<bool> Delete(string[] ids, ConnectivityIssuer issuer)
        {
            try
            {
                var supportProfiles = _dbService.GetSupportProfiles();
                // Ids that match no profile, or that match a non-custom profile, are skipped
                // silently. The call still succeeds and writes the list back.
                foreach (var id in ids)
                {
                    var profile = supportProfiles.FirstOrDefault(p => p.Id == id);
                    if (profile != null && profile.IsCustom)
                    {
                        supportProfiles.Remove(profile);
                    }
                }
                _dbService.SetSupportProfiles(supportProfiles);
            }
            catch (Exception ex)
            {
                // Any exception from reading, removing or saving becomes a failed response instead
                // of propagating.
                return GenericAPIResponse<bool>.Failed($"Failed to delete Support Profile. IDs = {ids}\n Ex = {ex}");
            }
            return GenericAPIResponse<bool>.Success(true);

        }

        public GenericAPIResponse<IEnumerable<SupportProfile>> GetAll(ConnectivityIssuer issuer, Predicate<SupportProfile> filter = null)
        {
            // An Unknown issuer returns null rather than a response object, so callers must check
            // for null.
            if (issuer == ConnectivityIssuer.Unknown)
            {
                return null;
            }

            IEnumerable<SupportProfile> supportProfiles = issuer switch
            {
                ConnectivityIssuer.SLA => _dbService.MergedUserAssets.SLA.SupportProfiles,
                ConnectivityIssuer.P3 => _dbService.MergedUserAssets.P3.SupportProfiles,
                _ => Enumerable.Empty<SupportProfile>(),
            };

            if(filter != null)
            {
                // FindAll builds a new list, so the filter only narrows what is returned.
                supportProfiles = supportProfiles?.ToList().FindAll(filter);
            }

            var defaultSupportProfileId = _dbService.GetDefault(issuer, DAL.DefaultType.SupportProfile);
            // Every returned profile's IsDefault flag is recomputed here. For example, if the
            // default id is "b" and the profiles are "a" and "b", then "a" becomes false and "b"
            // becomes true, whatever flags were stored.
            supportProfiles.SafeForEach(profile => profile.IsDefault = profile.Id == defaultSupportProfileId);
            // For P3, the transformation copies the anchor critical angle into the support
            // critical angle on profiles whose value is 0.0.
            return GenericAPIResponse<IEnumerable<SupportProfile>>.Success(_transformationService.Transform(supportProfiles, issuer));
        }

        public GenericAPIResponse<SupportProfile> GetById(string id, string userIdentifier, ConnectivityIssuer issuer)
        {
            var supportProfiles = _dbService.GetSupportProfiles();
            // The match uses only the id. The list comes from GetSupportProfiles, not the
            // per-issuer merged view.
            var result = supportProfiles?.FirstOrDefault(envelope => envelope.Id == id);
            if (result == null)
            {
                return GenericAPIResponse<SupportProfile>.Failed("Failed to retrieve Support Profile. ID = " + id);
            }

            return GenericAPIResponse<SupportProfile>.Success(result);
        }

        public GenericAPIResponse<bool> Update(SupportProfile supportProfile, string userIdentifier, ConnectivityIssuer issuer)
        {
            // A null profile throws here, whereas Add reports a null profile as a failed response.
            if (supportProfile == null)
                throw new ArgumentNullException(nameof(supportProfile));

            var supportProfiles = _dbService.GetSupportProfiles();
            var profileToUpdate = supportProfiles?.FirstOrDefault(m => m.Id == supportProfile.Id);

            if (profileToUpdate == null)
                return GenericAPIResponse<bool>.Failed("support profile not found.");

            if (!profileToUpdate.IsCustom)
            {
                return GenericAPIResponse<bool>.Failed("cannot update private support profile.");
            }

            // The profile is removed and a copy is appended, so an updated profile moves to the
            // end of the stored list.
            if (!supportProfiles.Remove(profileToUpdate))
                return GenericAPIResponse<bool>.Failed("cannot remove print envelope.");

            // A new object is built from the listed fields, with UpdatedAt set to the current UTC
            // time. Fields not listed here are not carried over.
            var updatedProfile = new SupportProfile()
            {
                Id = supportProfile.Id,
                Application = supportProfile.Application,
                Domain = supportProfile.Domain,
                IsCustom = supportProfile.IsCustom,
                IsDefault = supportProfile.IsDefault,
                MaterialId = supportProfile.MaterialId,
                Name = supportProfile.Name,
                Orientation = supportProfile.Orientation,
                Owner = supportProfile.Owner,
                Plugin = supportProfile.Plugin,
                Support = supportProfile.Support,
                UpdatedAt = DateTime.UtcNow
            };

            supportProfiles.Add(updatedProfile);

            _dbService.SetSupportProfiles(supportProfiles);

            return GenericAPIResponse<bool>.Success(true);
        }

        public GenericAPIResponse<bool> SetAsDefault(string userIdentifier, string id, ConnectivityIssuer issuer)
        {
            if (String.IsNullOrWhiteSpace(id))
            {
                return GenericAPIResponse<bool>.Failed("No Support Profile Id passed");
            }

            IEnumerable<SupportProfile> supportProfiles = issuer switch
            {
                ConnectivityIssuer.SLA => _dbService.MergedUserAssets.SLA.SupportProfiles,
                ConnectivityIssuer.P3 => _dbService.MergedUserAssets.P3.SupportProfiles,
                _ => Enumerable.Empty<SupportProfile>(),
            };

            // All returns true on an empty sequence. An issuer other than SLA or P3 therefore maps
            // to an empty list and fails as not found. If the sequence is null, the "?? false"
            // lets the default be set without an existence check.
            if (supportProfiles?.All(profile => profile.Id != id) ?? false)
            {
                return GenericAPIResponse<bool>.Failed("Support Profile not found");
            }

            _dbService.SetDefault(issuer, DAL.DefaultType.SupportProfile, id, null, null);

            return GenericAPIResponse<bool>.Success(true);
        }
    }
}
