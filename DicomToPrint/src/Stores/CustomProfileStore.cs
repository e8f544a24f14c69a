using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Common.LoggerWrapper;
using DicomToPrint.Helpers;
using DicomToPrint.Models.Profiles;

namespace DicomToPrint.Stores
{
    /// <summary>
    /// Reads and writes the custom/user profile file (<c>Profiles.Custom.json</c>).
    ///
    /// This store knows nothing about <c>allowedValues</c>, USB matching or material
    /// rules – it only handles document-level concerns: path resolution, file I/O,
    /// schema-version gating, per-profile structural validation and atomic saves.
    /// </summary>
    public sealed class CustomProfileStore
    {
        private readonly ProfilesPathProvider _pathProvider;
        private readonly ProfileSerializer _serializer;
        private readonly AtomicFileWriter _atomicFileWriter;

        public CustomProfileStore(
            ProfilesPathProvider pathProvider,
            ProfileSerializer serializer,
            AtomicFileWriter atomicFileWriter)
        {
            // The null-coalescing throw needs C# 7 or later; the parameter names are given as
            // literal strings, so they must be updated by hand if a parameter is renamed.
            _pathProvider = pathProvider ?? throw new ArgumentNullException("pathProvider");
            _serializer = serializer ?? throw new ArgumentNullException("serializer");
            _atomicFileWriter = atomicFileWriter ?? throw new ArgumentNullException("atomicFileWriter");
        }

        /// <summary>
        /// Ensures the ProgramData custom-profiles directory exists.
        /// <para>
        /// Safe to call on a first-run installation when the file is absent.
        /// </para>
        /// </summary>
        public void EnsureDirectory()
        {
            Directory.CreateDirectory(_pathProvider.CustomProfilesDirectoryPath);
        }

        /// <summary>
        /// Loads the custom profile file.
        ///
        /// Never throws: all expected failure paths (missing, parse errors, unsupported
        /// schema, invalid profiles) are reported via
        /// <see cref="CustomLoadResult.Failure"/> and handled non-destructively (only
        /// corrupt files are ever preserved). Always returns a usable result.
        /// </summary>
        public CustomLoadResult Load()
        {
            // Load creates the directory first, so the corrupt-file move below always has a target
            // folder.
            EnsureDirectory();

            string filePath = _pathProvider.CustomProfilesFilePath;

            // Step 1 - Missing file: not an error, first run / empty PD.
            if (!File.Exists(filePath))
            {
                Logger.Instance.Info("Custom profiles file not found; treating as empty collection.");
                // The second argument is true here and for every Corrupt result, and false only
                // for the newer-schema case, so callers can tell whether saving over the file is
                // allowed.
                return CustomLoadResult.Failure(CustomLoadStatus.Empty, true);
            }

            // Read the file. Any IO error is treated as corruption.
            string json;
            try
            {
                json = File.ReadAllText(filePath);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Failed to read custom profiles file '" + filePath + "'.", ex);
                // A read failure is handled like corruption: the file is renamed away, and the
                // next Load sees no file and returns Empty.
                string movedReadFailure = PreserveCorruptFile(filePath);
                return CustomLoadResult.Failure(
                    CustomLoadStatus.Corrupt,
                    true,
                    "Custom profiles file could not be read and was preserved as '" + movedReadFailure + "'.");
            }

            // Step 2 - Parse errors: preserve the corrupt file for diagnostics.
            ProfilesDocument document;
            string parseError;
            if (!_serializer.TryDeserialize(json, out document, out parseError))
            {
                Logger.Instance.Error("Custom profiles file '" + filePath + "' is corrupt: " + parseError);
                string moved = PreserveCorruptFile(filePath);
                return CustomLoadResult.Failure(
                    CustomLoadStatus.Corrupt,
                    true,
                    "Custom profiles file was corrupt and was preserved as '" + moved + "'.");
            }

            // Step 3 - Newer schema: known-good file from a later version; leave
            // it untouched so it can still be read after the user upgrades.
            if (ProfileDocumentMigrator.IsNewerThanSupported(document.SchemaVersion))
            {
                Logger.Instance.Error(
                    "Custom profiles file '" + filePath +
                    "' has unsupported newer schema version " + document.SchemaVersion +
                    "; left unchanged.");
                return CustomLoadResult.Failure(
                    CustomLoadStatus.UnsupportedSchema,
                    false,
                    "Custom profiles file uses schema version " + document.SchemaVersion +
                    ", which is newer than this application supports. Please upgrade ZalneVik Print.");
            }

            // This is reached only for versions that are not newer than supported but still not
            // accepted, such as 0 or negative values.
            if (!ProfileDocumentMigrator.IsSupported(document.SchemaVersion))
            {
                // schemaVersion = 0 or negative – also treated as corrupt.
                Logger.Instance.Error(
                    "Custom profiles file '" + filePath + "' has invalid schema version " +
                    document.SchemaVersion + ".");
                string movedInvalid = PreserveCorruptFile(filePath);
                return CustomLoadResult.Failure(
                    CustomLoadStatus.Corrupt,
                    true,
                    "Custom profiles file had an invalid schema version and was preserved as '" +
                    movedInvalid + "'.");
            }

            // Step 4 - Per-profile structural validation: a single invalid profile
            // invalidates the whole custom file so the implicit CP remains coherent.
            foreach (Profile profile in document.Profiles)
            {
                // Validate receives null entries too, and the log line below handles a null
                // profile, so a null list item is reported as invalid rather than throwing here.
                ProfileValidationResult validation = ProfileValidator.Validate(profile);
                if (!validation.IsValid)
                {
                    Logger.Instance.Error(
                        "Custom profiles file '" + filePath + "' contains an invalid profile '" +
                        (profile != null ? profile.Id : "<null>") + "'.");
                    string movedInvalidProfile = PreserveCorruptFile(filePath);
                    return CustomLoadResult.Failure(
                        CustomLoadStatus.Corrupt,
                        true,
                        "Custom profiles file contained invalid data and was preserved as '" +
                        movedInvalidProfile + "'.");
                }
            }

            // Step 5 - Success: tag entries with Custom/non-read-only and surface overrides.
            List<ProfileEntry> entries = document.Profiles
                .Select(profile => new ProfileEntry(profile, ProfileSource.Custom, false))
                .ToList();

            Logger.Instance.Info("Loaded custom profiles file '" + filePath + "'.");
            Logger.Instance.Info("Number of custom profiles loaded: " + document.Profiles.Count + ".");

            // All success results pass true for the same flag as Empty and Corrupt.
            return CustomLoadResult.Success(
                entries,
                document.DefaultSelections,
                document.DescriptionOverrides,
                true);
        }

        /// <summary>
        /// Atomically writes the custom/user profile file.
        ///
        /// The file is always saved with <c>schemaVersion = 1</c>. The written content
        /// is read back, parsed and validated before it is committed.
        /// </summary>
        public void Save(IList<Profile> profiles, IList<DefaultSelection> defaultSelections = null, IList<DescriptionOverride> descriptionOverrides = null)
        {
            EnsureDirectory();

            // Null arguments become empty lists, so the saved file always has all three arrays,
            // and an empty save still writes a valid schema-1 document.
            var document = new ProfilesDocument
            {
                SchemaVersion = ProfileDocumentMigrator.CurrentSchemaVersion,
                Profiles = profiles ?? new List<Profile>(),
                DefaultSelections = defaultSelections ?? new List<DefaultSelection>(),
                DescriptionOverrides = descriptionOverrides ?? new List<DescriptionOverride>()
            };

            string json = _serializer.Serialize(document);

            string filePath = _pathProvider.CustomProfilesFilePath;
            _atomicFileWriter.Write(
                filePath,
                json,
                readBack =>
                {
                    ProfilesDocument parsed;
                    string parseError;
                    if (!_serializer.TryDeserialize(readBack, out parsed, out parseError))
                    {
                        return false;
                    }
                    foreach (Profile profile in parsed.Profiles)
                    {
                        if (!ProfileValidator.Validate(profile).IsValid)
                        {
                            return false;
                        }
                    }
                    return true;
                });

            // This logs only after Write returns; whether a failed read-back check throws or
            // returns quietly depends on AtomicFileWriter.
            Logger.Instance.Info(
                "Saved custom profiles file '" + filePath + "' with " +
                document.Profiles.Count + " profiles.");
        }

        /// <summary>
        /// Moves a corrupt file out of the way, appending a UTC timestamp.
        /// Returns the new file path if the move succeeded, otherwise the original path.
        /// </summary>
        private string PreserveCorruptFile(string path)
        {
            // The timestamp goes down to milliseconds, for example 20240102T030405123Z, so
            // repeated failures normally get distinct names; a name that already exists makes
            // File.Move throw, and the catch below handles that.
            string timestamp = DateTime.UtcNow.ToString("yyyyMMddTHHmmssfffZ", CultureInfo.InvariantCulture);
            string directory = _pathProvider.CustomProfilesDirectoryPath;
            string baseName = "Profiles.Custom.corrupt." + timestamp + ".json";
            string corruptPath = Path.Combine(directory, baseName);
            try
            {
                // The file can disappear between the failing check and this move; in that case the
                // new path is still returned, even though no file was moved there.
                if (File.Exists(path))
                {
                    File.Move(path, corruptPath);
                    Logger.Instance.Info("Preserved corrupt custom profiles file as '" + corruptPath + "'.");
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(
                    "Failed to preserve corrupt custom profiles file '" + path + "'.", ex);
                // Returning the original path keeps the failure message usable, but the corrupt
                // file stays in place and will fail again on the next Load.
                return path;
            }
            return corruptPath;
        }
    }
}
