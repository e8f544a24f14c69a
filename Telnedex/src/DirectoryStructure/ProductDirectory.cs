using System;
using System.IO;

namespace Telnedex.DirectoryStructure
{
    /// <summary>
    /// The program data folder the engine reads and writes, named by STRATADATADIR when set.
    /// </summary>
    public static class ProductDirectory
    {
        const string StrataDataDirVariable = "STRATADATADIR";

        public static string GetStrataDataDir()
        {
            return Environment.GetEnvironmentVariable(StrataDataDirVariable) ??
                   Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Brisavia", "Insight");
        }

        /// <summary>
        /// Creates the folder if it is missing. A folder that can't be created throws when
        /// throwOnFailure is set, else gives false.
        /// </summary>
        public static bool EnsureProgramDataStructure(bool throwOnFailure)
        {
            var dir = GetStrataDataDir();
            try
            {
                Directory.CreateDirectory(dir);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                if (throwOnFailure)
                {
                    throw new ProgramDataAccessException("Cannot access program data folder " + dir + ": " + e.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Ensures the folder and names it in STRATADATADIR for this process and what it starts.
        /// </summary>
        public static void SetupReleaseDirectoryStructure(bool throwOnFailure)
        {
            if (EnsureProgramDataStructure(throwOnFailure))
            {
                Environment.SetEnvironmentVariable(StrataDataDirVariable, GetStrataDataDir());
            }
        }
    }

    public class ProgramDataAccessException : Exception
    {
        public ProgramDataAccessException(string message) : base(message) { }
    }
}
