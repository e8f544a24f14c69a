using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.LoggerWrapper;
using DicomToPrint.Helpers;
using DicomToPrint.Models.Profiles;

namespace DicomToPrint.Stores
{
    /// <summary>
    /// Reads the shipped factory profile file (<c>Profiles.Brisavia.json</c>).
    ///
    /// The file location is supplied by the <see cref="ProfilesPathProvider"/> passed
    /// at construction time (useful for testing).
    ///
    /// This store knows nothing about the implicit CP, EDP or material rules.
    /// </summary>
    public sealed class BrisaviaProfileStore
    {
        private readonly ProfilesPathProvider _pathProvider;
        private readonly ProfileSerializer _serializer;

        /// <summary>
        /// Initializes the store with the given path provider and serializer.
        /// </summary>
        public BrisaviaProfileStore(
            ProfilesPathProvider pathProvider,
            ProfileSerializer serializer)
        {
            _pathProvider = pathProvider ?? throw new ArgumentNullException("pathProvider");
            _serializer = serializer ?? throw new ArgumentNullException("serializer");
        }

        /// <summary>
        /// Loads the Brisavia profile file.
        ///
        /// The file must be present and valid. Missing or corrupt files will cause the
        /// application to fail-fast, as shipped profiles are considered required resources.
        /// </summary>
        public IList<ProfileEntry> Load()
        {
            // Unlike the custom store, this never creates folders or moves files: the shipped file
            // is read-only input, so any problem throws.
            string filePath = _pathProvider.BrisaviaProfilesFilePath;

            if (!File.Exists(filePath))
            {
                Logger.Instance.Error("Brisavia profiles file not found at '" + filePath + "'.");
                throw new ProfileStoreException(
                    "Brisavia profiles file not found at '" + filePath + "'.");
            }

            ProfilesDocument document;
            try
            {
                string json = File.ReadAllText(filePath);
                // Deserialize is expected to throw on bad JSON; the catch wraps both IO and parse
                // failures in ProfileStoreException.
                document = _serializer.Deserialize(json);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(
                    "Failed to read Brisavia profiles file '" + filePath + "'.", ex);
                throw new ProfileStoreException(
                    "Failed to read Brisavia profiles file '" + filePath + "'.", ex);
            }

            // Only IsSupported is checked, so a newer schema fails here too, rather than being
            // left aside as the custom store does.
            if (!ProfileDocumentMigrator.IsSupported(document.SchemaVersion))
            {
                Logger.Instance.Error(
                    "Brisavia profiles file has unsupported schema version " +
                    document.SchemaVersion + ".");
                throw new ProfileStoreException(
                    "Brisavia profiles file has unsupported schema version " +
                    document.SchemaVersion + ".");
            }

            var entries = new List<ProfileEntry>();
            foreach (Profile profile in document.Profiles)
            {
                ProfileValidationResult validation = ProfileValidator.Validate(profile);
                if (!validation.IsValid)
                {
                    string message = "Invalid Brisavia profile '" +
                        (profile != null ? profile.Id : "<null>") + "': " +
                        string.Join("; ", new List<string>(validation.Errors).ToArray());
                    Logger.Instance.Error(message);
                    throw new ProfileStoreException(message);
                }

                // Shipped entries are marked read-only (true), while custom entries are marked
                // false.
                entries.Add(new ProfileEntry(profile, ProfileSource.Brisavia, true));
            }

            Logger.Instance.Info("Loaded Brisavia profiles file '" + filePath + "'.");
            Logger.Instance.Info("Number of Brisavia profiles loaded: " + entries.Count + ".");

            return entries;
        }
    }

    /// <summary>
    /// Exception thrown by a profile store when a required file cannot be loaded.
    /// </summary>
    [Serializable]
    public sealed class ProfileStoreException : Exception
    {
        /// <summary>Initializes the exception with an explanatory message.</summary>
        public ProfileStoreException(string message) : base(message) { }

        /// <summary>Initializes the exception with an explanatory message and inner cause.</summary>
        public ProfileStoreException(string message, Exception inner) : base(message, inner) { }
    }
}
