using Common.LoggerWrapper;
using System.Diagnostics;

namespace Common.Shared
{
    /// <summary>
    /// Helper class for the FW upgrade versioning.
    /// </summary>
    public class FileVersionHelper : IFileVersionHelper
    {
        /// <summary>
        /// Gets the version for the updating service parsed from its file.
        /// </summary>
        /// <param name="installerPath">The given full path to the file.</param>
        /// <returns>The updating service version information.</returns>
        public string GetVersionString(string installerPath)
        {
            FileVersionInfo serviceFileVersionInfo = FileVersionInfo.GetVersionInfo(installerPath);

            return string.Format("{0}.{1}.{2}",
                serviceFileVersionInfo.FileMajorPart,
                serviceFileVersionInfo.FileMinorPart,
                serviceFileVersionInfo.FileBuildPart);
        }
    }
}
