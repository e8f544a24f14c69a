using System.Configuration;
using NLog;

namespace PrinterDriverSLA.Helpers
{
    internal class SLADriverHelper
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Gets the boolean setting for the given key. 
        /// Returns false if the setting for the given key does not exist.
        /// </summary>
        /// <param name="key">SLADriverSettings setting key</param>
        /// <param name="defaultVal">Optional default value</param>
        /// <returns>SLADriverSettings setting value</returns>
        public static bool GetBooleanValue(string key, bool? defaultVal = null)
        {
            // TryParse writes false on failure, so val is false whenever parsing fails.
            bool val = false;

            if (!string.IsNullOrWhiteSpace(key))
            {
                if (string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings[key]) ||
                    !bool.TryParse(ConfigurationManager.AppSettings[key], out val))
                {
                    logger.Warn("Not valid SLADriverSettings configuration value for key=" + key);
                    if (defaultVal.HasValue)
                    {
                        return defaultVal.Value;
                    }
                }
            }

            return val;
        }

        /// <summary>
        /// Gets the int setting for the given key. 
        /// Returns 0 if the setting for the given key does not exist.
        /// </summary>
        /// <param name="key">SLADriverSettings setting key</param>
        /// <param name="defaultVal">Optional default value</param>
        /// <returns>SLADriverSettings setting value</returns>
        public static int GetIntValue(string key, int? defaultVal = null)
        {
            int val = 0;

            if (!string.IsNullOrWhiteSpace(key))
            {
                if (string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings[key]) ||
                    !int.TryParse(ConfigurationManager.AppSettings[key], out val))
                {
                    logger.Warn("Not valid SLADriverSettings configuration value for key=" + key);
                    if (defaultVal.HasValue)
                    {
                        return defaultVal.Value;
                    }
                }
            }

            return val;
        }

        /// <summary>
        /// Gets the string setting for the given key. 
        /// Returns string.Empty if the setting for the given key does not exist.
        /// </summary>
        /// <param name="key">SLADriverSettings setting key</param>
        /// <param name="defaultVal">Optional default value</param>
        /// <returns>SLADriverSettings setting value</returns>
        public static string GetStringValue(string key, string defaultVal = null)
        {
            string val = string.Empty;

            if (!string.IsNullOrWhiteSpace(key))
            {
                val = ConfigurationManager.AppSettings[key];
                if (string.IsNullOrWhiteSpace(val))
                {
                    logger.Warn("Not valid SLADriverSettings configuration value for key=" + key);
                    if (!string.IsNullOrEmpty(defaultVal))
                    {
                        return defaultVal;
                    }
                }
            }

            return val;
        }
    }
}
