/*
 * Locates per-user storage folders, creating them as needed, and detects whether the process runs
 * on Mono.
 */
using System;
using System.IO;

namespace AlveRia.Util
{
    public static class Util
    {
        /// <summary>
        /// Builds roaming application data, then a fixed vendor folder, then productName, creating
        /// each missing level; repeated calls return the same path without error.
        /// </summary>
        public static string GetUserDataPath(string productName)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            path = Path.Combine(path, "Brisavia, Inc");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            path = Path.Combine(path, productName);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        /// <summary>
        /// Gets and ensures the user's local data path
        /// </summary>
        /// <param name="productName"></param>
        /// <returns></returns>
        public static string GetUserLocalPath(string productName)
        {
            // Same steps as GetUserDataPath, but rooted in local application data and with a
            // different vendor folder name.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            path = Path.Combine(path, "Brisavia");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            path = Path.Combine(path, productName);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        /// <summary>
        /// IsRunningOnMono returns true when the process is running on the Mono runtime.
        /// </summary>
        public static bool IsRunningOnMono()
        {
            // Type.GetType returns null when the type cannot be found, and Mono.Runtime is defined
            // only by the Mono runtime.
            return Type.GetType("Mono.Runtime") != null;
        }
    }
}
