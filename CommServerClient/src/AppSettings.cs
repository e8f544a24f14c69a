/*
 * Reads settings by key from a shared configuration that callers assign, returning "NA" while none
 * is assigned and an empty string for missing or empty entries.
 */
using System.Configuration;

namespace CommServerClient
{
    static class AppSettings
    {
        /// <summary>
        /// Stays null until assigned elsewhere, so GetValue returns "NA" for every key until then.
        /// </summary>
        public static Configuration TheConfig = null;

        public static string GetValue(string key)
        {
            if (TheConfig == null)
            {
                return "NA";
            }

            var setting = TheConfig.AppSettings.Settings[key];
            if (setting != null)
            {
                string value = setting.Value;
                if (!string.IsNullOrEmpty(value))
                {
                    return value;
                }
            }

            return string.Empty;
        }
    }
}
