/*
 * Stores the user's input folder path as a per-user setting, empty by default, reached through one
 * shared synchronized instance.
 */
using System.Configuration;

namespace DicomToPrint.Properties
{
    /// <summary>The user's settings, kept in user.config.</summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string InputFolderPath
        {
            // The indexer key must equal the property name, which names the setting.
            get { return (string)this["InputFolderPath"]; }
            set { this["InputFolderPath"] = value; }
        }
    }
}
