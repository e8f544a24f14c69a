/*
 * Reads and writes the user configuration as a JSON object: its path, the print application
 * language, the user location and keyed preferences.
 */
using Newtonsoft.Json.Linq;

namespace BootstrapperApp
{
    public interface IConfigUtils
    {
        string GetUserConfigPath();
        JObject GetUserConfigAsJson();
        string GetPrintApplicationLanguage();
        void SetPrintApplicationLanguage(string languageTag);
        void SetUserLocation();
        void SetPreference(string key, object value);
    }
}
