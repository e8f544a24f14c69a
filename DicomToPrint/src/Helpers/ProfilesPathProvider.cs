using System;
using System.IO;

namespace DicomToPrint.Helpers
{
    /// <summary>
    /// Provides the canonical filesystem locations for the CBCT profiles
    /// feature. Centralising path resolution keeps UI code and persistence
    /// code in agreement. No file I/O happens here; the provider only
    /// resolves locations.
    /// </summary>
    public sealed class ProfilesPathProvider
    {
        /// <summary>File name for the colocated Brisavia profiles document.</summary>
        internal const string BrisaviaProfilesFileName = "Profiles.Brisavia.json";

        /// <summary>Subfolder under the application base directory that hosts the Brisavia document.</summary>
        internal const string BrisaviaProfilesResourcesFolderName = "Resources";

        /// <summary>Sub-subfolder that hosts the Brisavia document.</summary>
        internal const string BrisaviaProfilesFolderName = "Profiles";

        /// <summary>File name for the roaming user-profiles document.</summary>
        internal const string CustomProfilesFileName = "Profiles.Custom.json";

        /// <summary>
        /// These segments are joined in this order beneath the roaming folder, giving
        /// &lt;roaming&gt;\Brisavia\ZalneVikPrint\GCPrint\Polyjet\DICOM.
        /// </summary>
        private static readonly string[] CustomRelativeSegments =

        {
            "Brisavia",
            "ZalneVikPrint",
            "GCPrint",
            "Polyjet",
            "DICOM"
        };

        private readonly string _brisaviaProfilesFilePath;
        private readonly string _customProfilesDirectoryPath;

        /// <summary>
        /// Initialises a provider rooted at the actual process application
        /// base directory and the current user's roaming application data folder.
        /// </summary>
        public ProfilesPathProvider()
            : this(AppDomain.CurrentDomain.BaseDirectory, Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData))
        {
        }

        /// <summary>
        /// Initialises a provider rooted at the supplied directories.
        /// </summary>
        /// <param name="applicationBaseDirectory">
        /// Folder used to locate colocated artefacts such as
        /// <c>Resources\Profiles\Profiles.Brisavia.json</c>.
        /// </param>
        /// <param name="roamingAppDataDirectory">
        /// Roaming application data folder under which the custom profiles are kept.
        /// </param>
        public ProfilesPathProvider(string applicationBaseDirectory, string roamingAppDataDirectory)
        {
            // Empty strings are rejected as well as null, and both cases are reported as
            // ArgumentNullException.
            if (string.IsNullOrEmpty(applicationBaseDirectory))
            {
                throw new ArgumentNullException(nameof(applicationBaseDirectory));
            }
            if (string.IsNullOrEmpty(roamingAppDataDirectory))
            {
                throw new ArgumentNullException(nameof(roamingAppDataDirectory));
            }
            // Example: a base of <base> yields <base>\Resources\Profiles\Profiles.Brisavia.json.
            _brisaviaProfilesFilePath = Path.Combine(
                applicationBaseDirectory,
                BrisaviaProfilesResourcesFolderName,
                BrisaviaProfilesFolderName,
                BrisaviaProfilesFileName);

            // The params overload of Path.Combine merges the segments first; the result is then
            // rooted under the roaming folder.
            _customProfilesDirectoryPath = Path.Combine(roamingAppDataDirectory, Path.Combine(CustomRelativeSegments));
        }

        /// <summary>Fully-qualified path to <c>Profiles.Brisavia.json</c>.</summary>
        public string BrisaviaProfilesFilePath => _brisaviaProfilesFilePath;

        /// <summary>Fully-qualified folder path holding <c>Profiles.Custom.json</c>.</summary>
        public string CustomProfilesDirectoryPath => _customProfilesDirectoryPath;

        /// <summary>Fully-qualified path to <c>Profiles.Custom.json</c>.</summary>
        public string CustomProfilesFilePath => Path.Combine(_customProfilesDirectoryPath, CustomProfilesFileName);
    }
}
