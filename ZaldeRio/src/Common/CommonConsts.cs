/*
 * Holds file-system paths and HTTP header names shared across the service.
 */
namespace ZaldeRio.Common
{
    using System;
    using System.IO;
    using System.Reflection;
    using ZaldeRio.Models;

    public class CommonConsts
    {
        /// <summary>
        /// Built by concatenation and ending in a backslash, so a file name can be appended
        /// directly; the user-assets folder below sits inside this same folder.
        /// </summary>
        public static readonly string PERSISTENT_RESOURCES_PATH = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Brisavia\ZalneVikPrint\GCPrint\";
        public static readonly string INSTALLATION_RESOURCES_PATH = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/Resources/";
        public static readonly string ENVIORMENT_SETTINGS_FILE_NAME = "environment_settings.json";


        public static readonly string USER_ASSETS_DB_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Brisavia\ZalneVikPrint\GCPrint\UserAssetsDB\";
        public static readonly string USER_ASSETS_DB_FILE_PATH = Path.Combine(USER_ASSETS_DB_FOLDER, "db.json");
        /// <summary>
        /// GetMIVOVEXUserId returns this value when a request has no usable user-id header, so all
        /// such requests share this one id.
        /// </summary>
        public static readonly string DEFAULT_MIVOVEX_USER_ID = "default_mivovex_user_id";

        /// <summary>
        /// These names are looked up through HttpRequestHeaders, which matches header names
        /// case-insensitively.
        /// </summary>
        public static class HttpConsts
        {
            public static readonly string PLUGIN_HEADER = "plugin";
            public static readonly string USER_ID_HEADER = "user-id";
        }
    }
}
