using System;
using System.IO;
using System.Runtime.InteropServices;

namespace PeldenorAPI
{
    /// <summary>
    /// Lets the imports find the native engine in an installation's nt folder.
    /// </summary>
    public static class DllUtils
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetDllDirectory(string path);

        /// <summary>
        /// Resolves dir to a full path and adds it to the process's DLL search path. Off Windows
        /// the runtime looks for the library beside the program, so only the folder is checked.
        /// </summary>
        public static bool UpdateSearchPath(string dir, out string resolvedDir)
        {
            resolvedDir = null;
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
            {
                return false;
            }

            resolvedDir = Path.GetFullPath(dir);
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return true;
            }
            return SetDllDirectory(resolvedDir);
        }
    }
}
