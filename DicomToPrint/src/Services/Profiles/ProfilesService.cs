/*
 * Keeps one in-memory cache of read-only built-in profiles and editable custom profiles, loaded
 * lazily from two stores and guarded by a single lock. Every public method takes _sync and calls
 * EnsureLoaded. It then either projects the cache into cloned, sorted entries with description
 * overrides and per-kVp default flags applied, or validates a change and writes the whole custom
 * set through PersistCustom. The custom file also carries default selections and description
 * overrides, so those side lists are rewritten with each save, even when no profile changed. When
 * _customCanPersist is false, every write returns a failure without touching the stores until a
 * reload restores it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.LoggerWrapper;
using DicomToPrint.Helpers;
using DicomToPrint.Interfaces;
using DicomToPrint.Models.Profiles;
using DicomToPrint.Stores;

namespace DicomToPrint.Services.Profiles
{
    /// <summary>
    /// Each instance has its own cache, so the shared Instance and any separately constructed
    /// service do not see each other's changes.
    /// </summary>
    public sealed class ProfilesService : IProfilesService
    {
        /// <summary>
        /// Built on first access through CreateDefault; ExecutionAndPublication makes concurrent
        /// first calls share one service.
        /// </summary>
        public static ProfilesService Instance => LazyInstance.Value;

        private readonly BrisaviaProfileStore _brisaviaStore;
        private readonly CustomProfileStore _customStore;
        /// <summary>
        /// One lock covers all cached lists and flags; public methods hold it for the whole call,
        /// including store reads and writes.
        /// </summary>
        private readonly object _sync = new object();
        /// <summary>
        /// Cached entries are never handed out directly; Project and CurrentCustomProfiles clone
        /// them first.
        /// </summary>
        private List<ProfileEntry> _brisavia = new List<ProfileEntry>();
        private List<ProfileEntry> _custom = new List<ProfileEntry>();
        /// <summary>
        /// SetDefaultProfile keeps at most one selection per kVp by removing the old one before
        /// adding; ApplyDefaults reads only the first match if a loaded file has more.
        /// </summary>
        private List<DefaultSelection> _defaultSelections = new List<DefaultSelection>();
        private List<DescriptionOverride> _descriptionOverrides = new List<DescriptionOverride>();
        private bool _loaded;
        /// <summary>
        /// Write methods check this after EnsureLoaded, so its value reflects the latest load
        /// outcome rather than this initializer.
        /// </summary>
        private bool _customCanPersist = true;

        public ProfilesService(BrisaviaProfileStore brisaviaStore, CustomProfileStore customStore)
        {
            _brisaviaStore = brisaviaStore ?? throw new ArgumentNullException(nameof(brisaviaStore));
            _customStore = customStore ?? throw new ArgumentNullException(nameof(customStore));
        }

        /// <summary>
        /// Both stores share one path provider and serializer; only the custom store receives the
        /// atomic writer, since built-in profiles are only read here.
        /// </summary>
        public static ProfilesService CreateDefault()
        {
            var paths = new ProfilesPathProvider();
            var serializer = new ProfileSerializer();
            var writer = new AtomicFileWriter();
            var brisaviaStore = new BrisaviaProfileStore(paths, serializer);
            var customStore = new CustomProfileStore(paths, serializer, writer);
            return new ProfilesService(brisaviaStore, customStore);
        }

        /// <summary>
        /// Each call returns fresh clones, and default flags are computed per kVp group across both
        /// sources together.
        /// </summary>
        public IList<ProfileEntry> GetAll()
        {
            lock (_sync) { EnsureLoaded(); return Project(_brisavia.Concat(_custom)); }
        }

        /// <summary>
        /// Defaults are computed over built-in entries only, so a stored default pointing at a
        /// custom profile is not found here and the group's first built-in entry is flagged
        /// instead.
        /// </summary>
        public IList<ProfileEntry> GetBrisaviaProfiles()
        {
            lock (_sync) { EnsureLoaded(); return Project(_brisavia); }
        }

        /// <summary>
        /// Defaults are computed over custom entries only; if a group's stored default is a
        /// built-in profile, its lowest-id custom entry is flagged here.
        /// </summary>
        public IList<ProfileEntry> GetCustomProfiles()
        {
            lock (_sync) { EnsureLoaded(); return Project(_custom); }
        }

        public ProfileEntry GetById(string profileId)
        {
            // A null or empty id returns null without even loading the cache.
            if (string.IsNullOrEmpty(profileId)) return null;
            lock (_sync)
            {
                EnsureLoaded();
                // Searching the projection means the result carries the overridden description and
                // the default flag computed across both sources.
                return Project(_brisavia.Concat(_custom))
                    .FirstOrDefault(e => IdComparer.Equals(e.Profile.Id, profileId));
            }
        }

        public ProfileOperationResult CreateCustomProfile(Profile profile)
        {
            lock (_sync)
            {
                EnsureLoaded();
                // The order of checks fixes which failure a caller sees: null, then blocked
                // writes, then validation, then id conflict.
                if (profile == null)
                    return ProfileOperationResult.Failure(ProfileOperationStatus.ValidationFailed, "Profile must not be null.");
                if (!_customCanPersist)
                    return UnsupportedSchemaResult();

                ProfileValidationResult validation = ProfileValidator.Validate(profile);
                if (!validation.IsValid)
                    return ProfileOperationResult.Failure(ProfileOperationStatus.ValidationFailed, validation.Errors);

                // The id must be unique across both Brisavia and custom profiles, without regard
                // to case, so a custom profile can never shadow a built-in one.
                if (ExistsById(profile.Id))
                    return ProfileOperationResult.Failure(ProfileOperationStatus.Conflict,
                        "A profile with id '" + profile.Id + "' already exists.");

                // Works on clones, so the cache changes only when PersistCustom's save succeeds.
                List<Profile> updated = CurrentCustomProfiles();
                // A clone is stored so later changes the caller makes to profile do not reach the
                // cached list.
                updated.Add(profile.Clone());
                return PersistCustom(updated, profile.Id, ProfileOperationStatus.PersistenceError);
            }
        }

        public ProfileOperationResult UpdateCustomProfile(Profile profile)
        {
            lock (_sync)
            {
                EnsureLoaded();
                if (profile == null)
                    return ProfileOperationResult.Failure(ProfileOperationStatus.ValidationFailed, "Profile must not be null.");
                if (!_customCanPersist)
                    return UnsupportedSchemaResult();
                // The read-only check comes before the lookup, so a Brisavia id returns ReadOnly
                // rather than NotFound.
                if (IsBrisaviaId(profile.Id))
                {
                    Logger.Instance.Error("Rejected update of read-only Brisavia profile '" + profile.Id + "'.");
                    return ProfileOperationResult.Failure(ProfileOperationStatus.ReadOnly,
                        "Brisavia profiles are read-only and cannot be updated.");
                }

                // Only existence is needed, so the raw cache is searched rather than a projection.
                ProfileEntry existing = _custom.FirstOrDefault(e => IdComparer.Equals(e.Profile.Id, profile.Id));
                if (existing == null)
                    return ProfileOperationResult.Failure(ProfileOperationStatus.NotFound,
                        "No custom profile with id '" + profile.Id + "' was found.");

                // Validation runs only after the id is known to exist, so an unknown id reports
                // NotFound even if the profile is also invalid.
                ProfileValidationResult validation = ProfileValidator.Validate(profile);
                if (!validation.IsValid)
                    return ProfileOperationResult.Failure(ProfileOperationStatus.ValidationFailed, validation.Errors);

                // The old entry is removed and the new one appended, so the profile moves to the
                // end of the saved list; displayed order is unaffected because Project sorts.
                List<Profile> updated = CurrentCustomProfiles()
                    .Where(p => !IdComparer.Equals(p.Id, profile.Id)).ToList();
                updated.Add(profile.Clone());
                return PersistCustom(updated, profile.Id, ProfileOperationStatus.PersistenceError);
            }
        }

        /// <summary>
        /// Deleting a profile that is a stored default also drops that selection through
        /// PruneOrphanedSideData, and its kVp group falls back to its first entry.
        /// </summary>
        public ProfileOperationResult DeleteCustomProfile(string profileId)
        {
            lock (_sync)
            {
                EnsureLoaded();
                if (string.IsNullOrEmpty(profileId))
                    return ProfileOperationResult.Failure(ProfileOperationStatus.NotFound, "Profile id is required.");
                if (!_customCanPersist)
                    return UnsupportedSchemaResult();
                if (IsBrisaviaId(profileId))
                {
                    Logger.Instance.Error("Rejected delete of read-only Brisavia profile '" + profileId + "'.");
                    return ProfileOperationResult.Failure(ProfileOperationStatus.ReadOnly,
                        "Brisavia profiles are read-only and cannot be deleted.");
                }

                ProfileEntry existing = _custom.FirstOrDefault(e => IdComparer.Equals(e.Profile.Id, profileId));
                if (existing == null)
                    return ProfileOperationResult.Failure(ProfileOperationStatus.NotFound,
                        "No custom profile with id '" + profileId + "' was found.");

                List<Profile> updated = CurrentCustomProfiles()
                    .Where(p => !IdComparer.Equals(p.Id, profileId)).ToList();
                ProfileOperationResult persisted = PersistCustom(updated, profileId, ProfileOperationStatus.PersistenceError);
                if (!persisted.IsSuccess) return persisted;
                // On success PersistCustom finds no entry for the removed id and returns null;
                // this states the same result explicitly.
                return ProfileOperationResult.Success(null);
            }
        }

        public ProfileOperationResult CloneAsCustom(string sourceProfileId, string newProfileId)
        {
            lock (_sync)
            {
                EnsureLoaded();
                // A null source id needs no separate check: GetById returns null for it, which
                // reports NotFound.
                if (!_customCanPersist)
                    return UnsupportedSchemaResult();

                // The source may be a Brisavia or a custom profile. GetById returns it already
                // projected, so a cloned Brisavia profile takes its overridden description.
                // Nesting the lock here is allowed because Monitor locks are reentrant.
                ProfileEntry source = GetById(sourceProfileId);
                if (source == null)
                    return ProfileOperationResult.Failure(ProfileOperationStatus.NotFound,
                        "No profile with id '" + sourceProfileId + "' was found.");
                // Whitespace-only ids are rejected here, while other methods only reject null or
                // empty ids.
                if (string.IsNullOrWhiteSpace(newProfileId))
                    return ProfileOperationResult.Failure(ProfileOperationStatus.ValidationFailed,
                        "A new profile id is required.");
                if (ExistsById(newProfileId))
                    return ProfileOperationResult.Failure(ProfileOperationStatus.Conflict,
                        "A profile with id '" + newProfileId + "' already exists.");

                // The copy keeps every field of the source except Id, including its kVp and
                // possibly overridden description; PersistCustom later wraps it as a custom,
                // writable entry.
                Profile clone = source.Profile.Clone();
                clone.Id = newProfileId;
                // Validated after the id is replaced, so the new id is what ProfileValidator
                // checks.
                ProfileValidationResult validation = ProfileValidator.Validate(clone);
                if (!validation.IsValid)
                    return ProfileOperationResult.Failure(ProfileOperationStatus.ValidationFailed, validation.Errors);

                List<Profile> updated = CurrentCustomProfiles();
                updated.Add(clone);
                return PersistCustom(updated, newProfileId, ProfileOperationStatus.PersistenceError);
            }
        }

        /// <summary>
        /// Forces both stores to be read again; the returned result reports the load outcome, which
        /// EnsureLoaded discards on ordinary reads.
        /// </summary>
        public ProfileOperationResult Reload()
        {
            lock (_sync)
            {
                _loaded = false;
                return LoadInternal();
            }
        }

        /// <summary>
        /// The profile's own kVp must equal ctTubeVoltage, so a default always points inside its
        /// group: a profile with CtTubeVoltage 120 can be set for 120, but SetDefaultProfile(100,
        /// id) returns ValidationFailed.
        /// </summary>
        public ProfileOperationResult SetDefaultProfile(int ctTubeVoltage, string profileId)
        {
            lock (_sync)
            {
                EnsureLoaded();
                if (string.IsNullOrEmpty(profileId))
                    return ProfileOperationResult.Failure(ProfileOperationStatus.NotFound, "Profile id is required.");
                if (!_customCanPersist)
                    return UnsupportedSchemaResult();

                ProfileEntry target = _brisavia.Concat(_custom)
                    .FirstOrDefault(e => IdComparer.Equals(e.Profile.Id, profileId));
                if (target == null)
                    return ProfileOperationResult.Failure(ProfileOperationStatus.NotFound,
                        "No profile with id '" + profileId + "' was found.");
                if (target.Profile.CtTubeVoltage != ctTubeVoltage)
                    return ProfileOperationResult.Failure(ProfileOperationStatus.ValidationFailed,
                        "The profile does not belong to the specified kVp group.");

                _defaultSelections = _defaultSelections
                    .Where(d => d.CtTubeVoltage != ctTubeVoltage).ToList();
                _defaultSelections.Add(new DefaultSelection { CtTubeVoltage = ctTubeVoltage, ProfileId = profileId });
                // No profile changed, yet the whole custom file is rewritten with the current
                // profiles so the new selection is saved.
                return PersistCustom(CurrentCustomProfiles(), profileId, ProfileOperationStatus.PersistenceError);
            }
        }

        /// <summary>
        /// Only built-in ids accept an override, and any existing override for the id is replaced;
        /// the description itself is not checked, so null or empty is stored and projected as
        /// given.
        /// </summary>
        public ProfileOperationResult SetBrisaviaDescription(string profileId, string description)
        {
            lock (_sync)
            {
                EnsureLoaded();
                if (string.IsNullOrEmpty(profileId))
                    return ProfileOperationResult.Failure(ProfileOperationStatus.NotFound, "Profile id is required.");
                if (!_customCanPersist)
                    return UnsupportedSchemaResult();
                if (!IsBrisaviaId(profileId))
                {
                    return ProfileOperationResult.Failure(ProfileOperationStatus.NotFound,
                        "No Brisavia profile with id '" + profileId + "' was found.");
                }

                _descriptionOverrides = _descriptionOverrides
                    .Where(o => !IdComparer.Equals(o.ProfileId, profileId)).ToList();
                _descriptionOverrides.Add(new DescriptionOverride { ProfileId = profileId, Description = description });
                return PersistCustom(CurrentCustomProfiles(), profileId, ProfileOperationStatus.PersistenceError);
            }
        }

        /// <summary>
        /// Called under _sync by every public method before the cache is read.
        /// </summary>
        private void EnsureLoaded()
        {
            if (!_loaded) LoadInternal();
        }

        /// <summary>
        /// Brisavia profiles load first; the custom file is only read once they have loaded. If the
        /// Brisavia load fails, everything is emptied and saving is disabled, because overrides and
        /// defaults cannot be checked against built-in ids. _loaded is still set, so later reads do
        /// not retry on every call; Reload is the way to try again.
        /// </summary>
        private ProfileOperationResult LoadInternal()
        {
            List<ProfileEntry> brisavia;
            try
            {
                // Kept in a local so _brisavia is replaced only after a successful load; only
                // ProfileStoreException is caught, so any other exception leaves with _loaded
                // unchanged and the next call tries again.
                brisavia = new List<ProfileEntry>(_brisaviaStore.Load());
            }
            catch (ProfileStoreException ex)
            {
                Logger.Instance.Error("Failed to load Brisavia profiles.", ex);
                _brisavia = new List<ProfileEntry>();
                _custom = new List<ProfileEntry>();
                _customCanPersist = false;
                _loaded = true;
                return ProfileOperationResult.Failure(ProfileOperationStatus.CorruptData,
                    "Failed to load Brisavia profiles: " + ex.Message);
            }

            _brisavia = brisavia;

            try
            {
                // CanPersist is taken from the result for every status, so the store decides
                // whether a corrupt or newer-schema file may be overwritten.
                CustomLoadResult result = _customStore.Load();
                _defaultSelections = new List<DefaultSelection>(result.DefaultSelections);
                _descriptionOverrides = new List<DescriptionOverride>(result.DescriptionOverrides);
                _customCanPersist = result.CanPersist;
                _loaded = true;

                // For Corrupt and UnsupportedSchema, _custom is left as it was: empty on first
                // load, but still the earlier custom entries after a Reload.
                switch (result.Status)
                {
                    case CustomLoadStatus.Corrupt:
                        return ProfileOperationResult.Failure(ProfileOperationStatus.CorruptData, result.Message);
                    case CustomLoadStatus.UnsupportedSchema:
                        return ProfileOperationResult.Failure(ProfileOperationStatus.UnsupportedSchema, result.Message);
                    default:
                        _custom = result.Profiles.ToList();
                        return ProfileOperationResult.Success(null);
                }
            }
            catch (Exception ex)
            {
                // An unexpected fault in the custom store must not make Brisavia
                // profiles unavailable. Keep the Brisavia entries and surface a
                // recoverable error rather than throwing out of a read operation.
                Logger.Instance.Error("Failed to load custom profiles; Brisavia profiles remain available.", ex);
                _custom = new List<ProfileEntry>();
                _defaultSelections = new List<DefaultSelection>();
                _descriptionOverrides = new List<DescriptionOverride>();
                _customCanPersist = false;
                _loaded = true;
                return ProfileOperationResult.Failure(ProfileOperationStatus.CorruptData,
                    "Failed to load custom profiles: " + ex.Message);
            }
        }

        /// <summary>
        /// Saves the profiles with both side lists and, only if the save succeeds, replaces _custom
        /// with clones wrapped as custom, writable entries. On failure the cached profiles stay as
        /// before and errorStatus is returned. The success result holds the projected entry for
        /// affectedId, or null when it no longer exists, as after a delete.
        /// </summary>
        private ProfileOperationResult PersistCustom(List<Profile> profiles, string affectedId, ProfileOperationStatus errorStatus)
        {
            // Pruning happens before the save so dropped references are never written: deleting
            // custom profile 'x' while it is the default for 120 removes that selection.
            PruneOrphanedSideData(profiles);
            try
            {
                _customStore.Save(profiles, _defaultSelections, _descriptionOverrides);
            }
            catch (ProfilePersistenceException ex)
            {
                Logger.Instance.Error("Failed to persist custom profiles; previous file preserved.", ex);
                return ProfileOperationResult.Failure(errorStatus, "Failed to save custom profiles: " + ex.Message);
            }

            // Cloned again so the list the caller built is not shared with the cache.
            _custom = profiles.Select(p => new ProfileEntry(p.Clone(), ProfileSource.Custom, false)).ToList();
            ProfileEntry affected = Project(_brisavia.Concat(_custom))
                .FirstOrDefault(e => IdComparer.Equals(e.Profile.Id, affectedId));
            return ProfileOperationResult.Success(affected);
        }

        private void PruneOrphanedSideData(IEnumerable<Profile> customProfiles)
        {
            // Valid ids are built-in ids plus the profiles about to be saved, not the current
            // _custom, so a profile being deleted already counts as missing.
            HashSet<string> validIds = new HashSet<string>(
                _brisavia.Select(e => e.Profile.Id).Concat(customProfiles.Select(p => p.Id)),
                IdComparer);
            // A selection whose profile now has another kVp is kept; ApplyDefaults simply finds no
            // match for it in that group and falls back.
            _defaultSelections = _defaultSelections.Where(d => validIds.Contains(d.ProfileId)).ToList();
            // Description overrides are a Brisavia-only mechanism: drop any that
            // reference an id that is not an actual built-in Brisavia profile.
            _descriptionOverrides = _descriptionOverrides.Where(o => IsBrisaviaId(o.ProfileId)).ToList();
        }

        /// <summary>
        /// Every entry handed out is a clone, so callers can change what they receive without
        /// touching the cache. Ordering is by kVp, then Brisavia before custom, then id without
        /// regard to case. ApplyDefaults depends on this order for its fallback.
        /// </summary>
        private IList<ProfileEntry> Project(IEnumerable<ProfileEntry> source)
        {
            // Description overrides apply only to actual Brisavia profiles; a
            // custom profile projects its own stored description untouched.
            List<ProfileEntry> ordered = source
                .Select(e =>
                {
                    // Cloned before the override is written, so the cached profile keeps its
                    // stored description.
                    Profile clone = e.Profile.Clone();
                    // Only Brisavia entries take the override value; custom entries keep the
                    // description they were saved with.
                    if (e.Source == ProfileSource.Brisavia)
                    {
                        // If several overrides share an id, the first one wins.
                        DescriptionOverride ov = _descriptionOverrides
                            .FirstOrDefault(o => IdComparer.Equals(o.ProfileId, clone.Id));
                        if (ov != null) clone.Description = ov.Description;
                    }
                    return new ProfileEntry(clone, e.Source, e.IsReadOnly);
                })
                .OrderBy(e => e.Profile.CtTubeVoltage)
                .ThenBy(e => e.Source == ProfileSource.Brisavia ? 0 : 1)
                .ThenBy(e => e.Profile.Id, IdComparer)
                .ToList();

            // Flags are set only on these freshly built entries, so cached entries never carry
            // default flags.
            ApplyDefaults(ordered);
            return ordered;
        }

        /// <summary>
        /// Exactly one entry per kVp group is flagged as default. The stored selection wins if its
        /// profile is in the group. Otherwise the first entry in projection order is used, which is
        /// the lowest-id Brisavia profile when the group has any.
        /// </summary>
        private void ApplyDefaults(IList<ProfileEntry> ordered)
        {
            // GroupBy keeps first-appearance order, so groups arrive in ascending kVp and entries
            // keep projection order within each group.
            foreach (IGrouping<int, ProfileEntry> group in ordered.GroupBy(e => e.Profile.CtTubeVoltage))
            {
                List<ProfileEntry> groupEntries = group.ToList();
                // Every flag is reset first, so at most one per group ends up set, however the
                // entry was constructed.
                foreach (ProfileEntry e in groupEntries) e.IsDefault = false;

                // Only the first stored selection for the kVp is consulted.
                DefaultSelection selection = _defaultSelections.FirstOrDefault(d => d.CtTubeVoltage == group.Key);
                ProfileEntry chosen = null;
                if (selection != null)
                {
                    chosen = groupEntries.FirstOrDefault(e => IdComparer.Equals(e.Profile.Id, selection.ProfileId));
                }
                if (chosen == null)
                {
                    // Example: group 120 with built-in 'B' and 'a' and custom 'C', and no matching
                    // selection, flags 'a', because the ordering places 'a' before 'B' and
                    // built-ins before custom.
                    chosen = groupEntries.FirstOrDefault();
                }
                if (chosen != null) chosen.IsDefault = true;
            }
        }

        /// <summary>
        /// Fresh clones let callers add or remove items before a save without touching _custom.
        /// </summary>
        private List<Profile> CurrentCustomProfiles() =>
            _custom.Select(e => e.Profile.Clone()).ToList();

        /// <summary>
        /// Checks both sources without regard to case, so 'Abc' conflicts with an existing 'ABC'.
        /// </summary>
        private bool ExistsById(string id) =>
            _brisavia.Concat(_custom).Any(e => IdComparer.Equals(e.Profile.Id, id));

        private bool IsBrisaviaId(string id) =>
            _brisavia.Any(e => IdComparer.Equals(e.Profile.Id, id));

        /// <summary>
        /// Returned by every write method whenever _customCanPersist is false, including after a
        /// failed load of built-in profiles.
        /// </summary>
        private static ProfileOperationResult UnsupportedSchemaResult() =>
            ProfileOperationResult.Failure(ProfileOperationStatus.UnsupportedSchema,
                "The custom profiles file uses a newer, unsupported schema and cannot be modified. " +
                "Please upgrade ZalneVik Print.");

        /// <summary>
        /// Used for every id comparison, sort and the prune set, so case never distinguishes two
        /// ids.
        /// </summary>
        private static readonly StringComparer IdComparer = StringComparer.OrdinalIgnoreCase;

        /// <summary>
        /// The factory runs only on first Instance access, after static initialization has
        /// finished, so IdComparer is already set when the service first uses it.
        /// </summary>
        private static readonly Lazy<ProfilesService> LazyInstance = new Lazy<ProfilesService>(
            CreateDefault, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
    }
}
