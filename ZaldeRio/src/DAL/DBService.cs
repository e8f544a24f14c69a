/*
 * Loads the user assets file into memory once at startup and then serves every read and write from
 * that copy. Start runs ImportDb first and then the legacy migration. ImportDb creates the file if
 * it is missing, deserializes it into ServerData, and appends bundled resource JSON to an
 * in-memory official asset set. Reads either return a user's stored entry or merge it with the
 * official set. SaveChanges replaces an entry and rewrites the whole file through ExportDb.
 */
using System;
using System.IO;
using System.Reflection;
using Autofac;
using Common.LoggerWrapper;
using Newtonsoft.Json;
using ZaldeRio.Common;
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using ZaldeRio.Models.VALMEMEX;
using ZaldeRio.Models.Support;

namespace ZaldeRio.DAL
{
    public class DBService : IDbService, IStartable
    {
        /// <summary>
        /// Filled only from the bundled resource files. ExportDb serializes ServerData alone, so
        /// these assets are never written to the user DB file.
        /// </summary>
        private readonly UserAssets officialAssets;
        /// <summary>
        /// Stays null until ImportDb runs. Every method that reads ServerData.Data depends on that
        /// call having happened first.
        /// </summary>
        private DBContextModel ServerData { get; set; }

        public DBService() 
        { 
            officialAssets = new UserAssets(); 
        }

        public bool IsDataReady => ServerData != null;

        public UserAssets OfficialAssets => officialAssets;

        /// <summary>
        /// A user with a stored entry gets a freshly built merged object. A user without one gets
        /// the same OfficialAssets instance itself, not a copy.
        /// </summary>
        public UserAssets GetMergedUserAssets(string userId)
        {
            if (string.IsNullOrWhiteSpace(userId))
            {
                throw new ArgumentException("'userId' cannot be null or whitespace.", nameof(userId));
            }

            UserAssets specificUserAssets;
            if (ServerData.Data.TryGetValue(userId, out specificUserAssets))
            {
                return UserAssets.Merge(OfficialAssets, specificUserAssets);
            }
            else
            {
                return OfficialAssets;
            }
        }

        /// <summary>
        /// Returns the stored instance itself. When the user has no entry, the fresh empty
        /// UserAssets is not added to ServerData.
        /// </summary>
        public UserAssets GetUserAssets(string userId)
        {
            if (string.IsNullOrWhiteSpace(userId))
            {
                throw new ArgumentException("'userId' cannot be null or whitespace.", nameof(userId));
            }

            UserAssets specificUserAssets;
            if (ServerData.Data.TryGetValue(userId, out specificUserAssets))
            {
                return specificUserAssets;
            }
            else
            {
                return new UserAssets();
            }
        }

        /// <summary>
        /// Replaces the user's whole entry and then rewrites the entire DB file. A failure in
        /// ExportDb is only logged, so this method does not report it.
        /// </summary>
        public void SaveChanges(string userId, UserAssets userAssets)
        {
            ServerData.Data[userId] = userAssets;
            ExportDb();
        }

        // Import existing Db Json file into memory
        public IDbService ImportDb()
        {
            // Makes repeated calls do nothing once ServerData is set. Because the empty model is
            // assigned before the file is read, a read failure still leaves IsDataReady true.
            if (IsDataReady)
                return this;

            //Create empty DB if doesn't exist
            ServerData = new DBContextModel(); 
            Directory.CreateDirectory(CommonConsts.USER_ASSETS_DB_FOLDER);

            if (!File.Exists(CommonConsts.USER_ASSETS_DB_FILE_PATH))
            {
                // Writing a serialized empty model means the read below always has a valid file to
                // open on first run.
                File.WriteAllText(CommonConsts.USER_ASSETS_DB_FILE_PATH, JsonConvert.SerializeObject(ServerData, Formatting.Indented));
            }

            try
            {
                // FileShare.None opens the file for exclusive use while it is being read.
                using (FileStream f = new FileStream(CommonConsts.USER_ASSETS_DB_FILE_PATH, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    var json = new StreamReader(f).ReadToEnd();
                    ServerData = JsonConvert.DeserializeObject<DBContextModel>(json);
                    Logger.Instance.Info("DB imported successfully.");
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Warn("Failed to load DB: " + ex.Message);
                // Rethrows so that Start fails, and with it the singleton's startup. This differs
                // from the resource import below, whose failures are only logged.
                throw;
            }

            try
            {
                // Errors from the bundled resources are logged without stopping startup.
                ImportPrivateAssets();
                Logger.Instance.Info("Official assets imported successfully.");
            }
            catch (Exception ex)
            {
                Logger.Instance.Warn("Failed to official assets DB: " + ex.Message);
            }

            return this;
        }
        
        /// <summary>
        /// Each of the six loads is all-or-nothing. A file's list is appended only when it is
        /// non-empty and has no item with a null Id. Example: a printers.json with three entries,
        /// one of them missing its Id, adds none of the three.
        /// </summary>
        private void ImportPrivateAssets()
        {
            var valmemexMaterials = ImportPrivateDb<ValmemexMaterial>("materials.json", ConnectivityIssuer.SLA);
            if (valmemexMaterials != null && valmemexMaterials.Count > 0)
            {
                if (valmemexMaterials.FindIndex(m => m.Id == null) == -1)
                {
                    Logger.Instance.Info("Private Valmemex materials imported successfully.");
                    officialAssets.SLA.Materials.AddRange(valmemexMaterials);
                }
            }

            var valmemexPrinters = ImportPrivateDb<ValmemexPrinter>("printers.json", ConnectivityIssuer.SLA);
            if (valmemexPrinters != null && valmemexPrinters.Count > 0)
            {
                if (valmemexPrinters.FindIndex(p => p.Id == null) == -1)
                {
                    Logger.Instance.Info("Private Valmemex printers imported successfully.");
                    officialAssets.SLA.Printers.AddRange(valmemexPrinters);
                }
            }

            var valmemexEnvelopes = ImportPrivateDb<PrintEnvelope>("envelops.json", ConnectivityIssuer.SLA);
            if (valmemexEnvelopes != null && valmemexEnvelopes.Count > 0)
            {
                if (valmemexEnvelopes.FindIndex(p => p.Id == null) == -1)
                {
                    Logger.Instance.Info("Private Valmemex print envelopes imported successfully.");
                    officialAssets.SLA.PrintEnvelops.AddRange(valmemexEnvelopes);
                }
            }

            var valmemexPrintProfiles = ImportPrivateDb<PrintProfile>("print_profiles.json", ConnectivityIssuer.SLA);
            if (valmemexPrintProfiles != null && valmemexPrintProfiles.Count > 0)
            {
                if (valmemexPrintProfiles.FindIndex(p => p.Id == null) == -1)
                {
                    Logger.Instance.Info("Private Valmemex print profiles imported successfully.");
                    officialAssets.SLA.PrintProfiles.AddRange(valmemexPrintProfiles);
                }
            }

            var valmemexSupportProfiles = ImportPrivateDb<SupportProfile>("support_profiles.json", ConnectivityIssuer.SLA);
            if (valmemexSupportProfiles != null && valmemexSupportProfiles.Count > 0)
            {
                if (valmemexSupportProfiles.FindIndex(p => p.Id == null) == -1)
                {
                    Logger.Instance.Info("Private Valmemex support profiles imported successfully.");
                    officialAssets.SLA.SupportProfiles.AddRange(valmemexSupportProfiles);
                }
            }

            // Uses the same file name as the Valmemex load above, but the P3 issuer makes
            // ImportPrivateDb read it from the Origin folder.
            var originSupportProfiles = ImportPrivateDb<SupportProfile>("support_profiles.json", ConnectivityIssuer.P3);
            if (originSupportProfiles != null && originSupportProfiles.Count > 0)
            {
                if (originSupportProfiles.FindIndex(p => p.Id == null) == -1)
                {
                    Logger.Instance.Info("Private Origin support profiles imported successfully.");
                    officialAssets.P3.SupportProfiles.AddRange(originSupportProfiles);
                }
            }
        }

        private System.Collections.Generic.List<T> ImportPrivateDb<T>(string jsonResourceToImport, ConnectivityIssuer issuer)
        {
            var currentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            try
            {
                using (FileStream f = new FileStream(Path.Combine(currentDirectory, "Resources",
                    issuer == ConnectivityIssuer.SLA ? "VALMEMEX" : "Origin", jsonResourceToImport), FileMode.Open,
                    FileAccess.Read, FileShare.None))
                {
                    return JsonConvert.DeserializeObject<System.Collections.Generic.List<T>>(new StreamReader(f).ReadToEnd());
                }
            }
            catch
            {
                return null;
            }
        }

        //Save current working memory to local file
        public IDbService ExportDb()
        {
            try
            {
                // FileMode.Create truncates the existing file, so the whole ServerData is written
                // again on every save.
                using (FileStream fs = File.Open(CommonConsts.USER_ASSETS_DB_FILE_PATH, FileMode.Create, FileAccess.Write, FileShare.None))
                using (StreamWriter w = new StreamWriter(fs))
                using (JsonWriter jsonWriter = new JsonTextWriter(w))
                {
                    jsonWriter.Formatting = Formatting.Indented;
                    var ser = new JsonSerializer();
                    ser.Serialize(jsonWriter, ServerData);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so callers always get this object back.
                Logger.Instance.Error(ex.Message);
            }
            return this;
        }

        /// <summary>
        /// Autofac calls Start on IStartable singletons once the container is built. The import
        /// must come before the migrator so that it works on loaded data.
        /// </summary>
        public void Start()
        {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine("DB service Started");
            Console.ResetColor();
            ImportDb();

            new LegacyDataMigrator(this).RunMigration();
        }

        /// <summary>
        /// Does no check on userId, unlike the getters above. A null userId makes the Dictionary
        /// lookup throw ArgumentNullException.
        /// </summary>
        public bool TryGetValue(string userId, out UserAssets userAssets)
        {
            return ServerData.Data.TryGetValue(userId, out userAssets);
        }
    }
}
