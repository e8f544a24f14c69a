// Stand-in for the native StudioDal database layer over Studio.sqlite: each database is kept as a JSON document of named tables at its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace std
{
    /// <summary>
    /// Native handle of one open database; it only names the file the database lives in.
    /// </summary>
    public struct StudioDalHandle
    {
        public int Id;
    }

    public static class StudioDal
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<int, string> _openDatabases = new Dictionary<int, string>();
        private static int _lastId;

        public static string DefaultDatabasePath { get; private set; }

        public static string BackupDatabasePath { get; private set; }

        public static string DataFolder { get; private set; }

        /// <summary>
        /// The default database is the one the static calls read and write; the data folder must exist.
        /// </summary>
        public static bool SetDefaultDatabaseFilesPath(string dataFolder, string dbPath, string backupPath)
        {
            if (string.IsNullOrEmpty(dbPath) || !Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(dbPath))))
            {
                return false;
            }
            DataFolder = dataFolder;
            DefaultDatabasePath = dbPath;
            BackupDatabasePath = backupPath;
            return true;
        }

        public static unsafe StudioDalHandle* Open(string dbPath)
        {
            lock (_lock)
            {
                var handle = (StudioDalHandle*)Marshal.AllocHGlobal(sizeof(StudioDalHandle));
                handle->Id = ++_lastId;
                _openDatabases[handle->Id] = dbPath;
                return handle;
            }
        }

        public static unsafe string PathOf(StudioDalHandle* handle)
        {
            lock (_lock)
            {
                return _openDatabases[handle->Id];
            }
        }

        public static unsafe void Close(StudioDalHandle* handle)
        {
            lock (_lock)
            {
                _openDatabases.Remove(handle->Id);
                Marshal.FreeHGlobal((IntPtr)handle);
            }
        }

        /// <summary>
        /// A missing database or table reads as null.
        /// </summary>
        public static T ReadTable<T>(string dbPath, string table)
        {
            lock (_lock)
            {
                var token = Load(dbPath)[table];
                return token == null ? default(T) : token.ToObject<T>();
            }
        }

        public static void WriteTable<T>(string dbPath, string table, T rows)
        {
            lock (_lock)
            {
                var document = Load(dbPath);
                document[table] = rows == null ? null : JToken.FromObject(rows);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(dbPath)));
                File.WriteAllText(dbPath, document.ToString(Formatting.Indented));
            }
        }

        private static JObject Load(string dbPath)
        {
            if (string.IsNullOrEmpty(dbPath) || !File.Exists(dbPath))
            {
                return new JObject();
            }
            var text = File.ReadAllText(dbPath);
            return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
        }
    }
}
