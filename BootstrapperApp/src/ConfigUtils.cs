/*
 * Reads and updates a per-user JSON settings file under the roaming application data folder. Every
 * change reads the whole file, alters one part and writes the whole file back, so other fields
 * survive. GetUserConfigAsJson is the single reader: each setter starts from its result, and when
 * that is null (file missing or unreadable) the setter builds a minimal object and creates the
 * folder first. A file that fails to parse is renamed aside during that read, so the next write
 * starts fresh instead of failing again. Errors in the setters and the language getter are logged
 * and swallowed, never thrown to callers.
 */
using System;
using System.IO;
using System.Globalization;

using Newtonsoft.Json.Linq;

namespace BootstrapperApp {
    class ConfigUtils : IConfigUtils {

        /// <summary>
        /// Path of the file that every method reads and writes; it is fixed at construction.
        /// </summary>
        string userConfigPath;

        /// <summary>
        /// A given path replaces the default location; a path containing ".tmp" also turns off the
        /// renaming of malformed files below.
        /// </summary>
        public ConfigUtils(string userConfigPathOverride = null) {
            userConfigPath = userConfigPathOverride ?? GetUserConfigPath(); // For easier testing.
        }

        public string GetUserConfigPath() {
            // Joined with a backslash-separated tail, so the path is Windows-specific; the file
            // itself need not exist yet.
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Brisavia\\ZalneVikPrint\\GCPrint\\user_config.json";
        }

        /// <summary>
        /// Returns the parsed object, or null when the file does not exist or when reading or
        /// parsing throws; it never throws itself.
        /// </summary>
        public JObject GetUserConfigAsJson() {
            try {
                Log.Verbose("Looking for existing user_config.json at " + userConfigPath);
                if (File.Exists(userConfigPath))
                {
                    string curUserConfigFileContents = File.ReadAllText(userConfigPath);
                    Log.Verbose("Existing user_config.json was found with the following contents:\n" + curUserConfigFileContents);
                    // JObject.Parse throws for text that is not a single JSON object, e.g. an
                    // empty file or a top-level array, which sends control to the rename below.
                    return JObject.Parse(curUserConfigFileContents);
                }
            }
            catch (Exception exception)
            {
                Log.Verbose("Error reading user_config.json: " + exception.Message);
                // Automated tests for bad json use the .tmp extension to avoid interfering with PrintApp, which listens for changes
                // to user_config.json, and would fall back onto default settings if it tried to read from this bad json.
                // If BA is running in a test context, do not rename file.
                if (!userConfigPath.Contains(".tmp")) {
                    try {
                        string timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
                        Log.Verbose(" Renaming malformed user_config.json with timestamp: " + timestamp);
                        // Moves the file to its own name plus "_", the 14-digit local time and
                        // ".json", so nothing is left at the path and setters then write a new
                        // file. If the move fails, the bad file stays and the next read repeats
                        // this.
                        File.Move(userConfigPath, userConfigPath + "_" + timestamp + ".json");
                    } catch (Exception secondException) {
                        Log.Verbose(" Failed to rename user_config.json: " + secondException);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns i18n.lng as text, or an empty string when the file is missing or unreadable, has
        /// no i18n field, or i18n lacks lng; in that last case ToString on the null token throws
        /// and the catch logs it.
        /// </summary>
        public string GetPrintApplicationLanguage() {
            try
            {
                JObject curUserConfigJson = GetUserConfigAsJson();
                if (curUserConfigJson != null) {
                    if (curUserConfigJson.GetValue("i18n") != null) {
                        return curUserConfigJson["i18n"]["lng"].ToString();
                    }
                    Log.Verbose("No i18n field found. Returning empty string.");
                }
                else {
                    Log.Verbose("No existing user_config.json was found.");
                }
            }
            catch (Exception exception) {
                Log.Error("Failed to get language from user_config.json. ", exception);
            }

            return "";
        }

        public void SetPrintApplicationLanguage(string languageTag) {
            try {
                // Starts from the current contents so that fields other than i18n.lng are kept on
                // write.
                JObject jsonToWrite = GetUserConfigAsJson();
                if (jsonToWrite != null) {
                    if (jsonToWrite.GetValue("i18n") == null) {
                        Log.Verbose("No i18n field found in existing user_config.json. Creating one.");
                        // The placeholder "en" is overwritten by the assignment below; the parse
                        // only supplies an i18n object to hold lng.
                        JToken newLanguageJToken = JObject.Parse("{'i18n': {'lng': 'en'} }");
                        jsonToWrite.Add(newLanguageJToken.First);
                    }
                }
                else {
                    Log.Verbose("No existing user_config.json was found. Using a default config.");
                    jsonToWrite = JObject.Parse("{'i18n': {'lng': 'en'} }");
                    FileInfo fi = new FileInfo(userConfigPath);
                    // Creates the settings folder and any missing parents, because WriteAllText
                    // does not create directories; it does nothing if the folder exists.
                    fi.Directory.Create();
                }
                // Throws, and so writes nothing, if an existing i18n value is not an object; the
                // catch only logs it.
                jsonToWrite["i18n"]["lng"] = languageTag;

                string jsonToString = jsonToWrite.ToString();
                Log.Verbose("Attempting to write new user_config.json to " + userConfigPath);
                Log.Verbose("New user_config.json contents:\n" + jsonToString);
                File.WriteAllText(userConfigPath, jsonToString);
            }
            catch (Exception exception) {
                Log.Error("Failed to set user_config.json's language. ", exception);
            }
        }

        /// <summary>
        /// Stores the operating system's current region name, e.g. "US", only when the file has no
        /// region field or that field is an empty string; a non-empty region is left as is and the
        /// file is not rewritten.
        /// </summary>
        public void SetUserLocation() {
            try {
                JObject jsonToWrite = GetUserConfigAsJson();
                if (jsonToWrite != null) {
                    JToken regionJToken = jsonToWrite.GetValue("region");
                    if (regionJToken == null) {
                        Log.Verbose("No region field found in existing user_config.json. Creating one.");
                        JToken newRegionJToken = JObject.Parse("{'region': '' }");
                        jsonToWrite.Add(newRegionJToken.First);
                    }
                    else if ((string)regionJToken != "") {
                        // Only overwrite the user's selected region if it's empty
                        return;
                    }
                }
                else {
                    Log.Verbose("No existing user_config.json was found. Creating empty region property.");
                    jsonToWrite = JObject.Parse("{'region': '' }");
                    FileInfo fi = new FileInfo(userConfigPath);
                    fi.Directory.Create();
                }
                jsonToWrite["region"] = RegionInfo.CurrentRegion.Name;

                string jsonToString = jsonToWrite.ToString();
                Log.Verbose("Attempting to write new user_config.json to " + userConfigPath);
                Log.Verbose("New user_config.json contents:\n" + jsonToString);
                File.WriteAllText(userConfigPath, jsonToString);
            }
            catch (Exception exception) {
                Log.Error("Failed to set user_config.json's region. ", exception);
            }
        }

        /// <summary>
        /// Stores value under preferences.key, creating the file, folder or preferences object as
        /// needed; e.g. SetPreference("x", true) on {"preferences":{"a":1}} writes
        /// {"preferences":{"a":1,"x":true}}, and an existing "x" is replaced.
        /// </summary>
        public void SetPreference(string key, object value) {
            try {
                JObject jsonToWrite = GetUserConfigAsJson();
                if (jsonToWrite == null) {
                    jsonToWrite = new JObject();
                    FileInfo fi = new FileInfo(userConfigPath);
                    fi.Directory.Create();
                }
                if (jsonToWrite.GetValue("preferences") == null) {
                    Log.Verbose("No preferences field found in existing user_config.json. Creating one.");
                    JToken newPreferencesJToken = JObject.Parse("{ 'preferences': {} }");
                    jsonToWrite.Add(newPreferencesJToken.First);
                }

                JObject jsonToMerge = new JObject();
                // Only primitive values pass this cast; an array or object becomes a non-JValue
                // token and throws InvalidCastException, which the catch logs without writing.
                JValue valueAsJToken = (JValue)JToken.FromObject(value);
                jsonToMerge[key] = valueAsJToken;

                // If preferences exists but is not an object, this is null and Merge throws, so
                // nothing is written.
                var preferencesJson = jsonToWrite.GetValue("preferences") as JObject;
                preferencesJson.Merge(jsonToMerge, new JsonMergeSettings
                {
                    // union array values together to avoid duplicates
                    MergeArrayHandling = MergeArrayHandling.Union
                });
                jsonToWrite["preferences"] = preferencesJson;

                string jsonToString = jsonToWrite.ToString();
                File.WriteAllText(userConfigPath, jsonToString);
            }
            catch (Exception exception) {
                Log.Error("Failed to set user_config.json's key " + key + " to " + value + ". Exception: ", exception);
            }
        }
    }
}
