/*
 * Checks that a produced file exists and is not empty, and throws with a labelled message when it
 * is not.
 */
using System;
using System.IO;
using System.Globalization;

namespace Telnedex.Utils
{
    public class FileUtils
    {
        /// <summary>
        /// Returns silently on success. The exception text names the label and path and says
        /// whether the file is absent or has zero length.
        /// </summary>
        public static void TestFileExistenceAndSize(string filename, string fileLabel)
        {
            bool exists = File.Exists(filename);
            // Stays 0 when the file is missing, which sends it to the missing-file branch.
            long fileLength = 0;
            if (exists)
            {
                FileInfo info = new FileInfo(filename);
                fileLength = info.Length;
            }

            string stat;
            if (exists && fileLength > 0)
            {
                stat = String.Format(CultureInfo.InvariantCulture, "{0} [{1}] exists, length = {2}", fileLabel, filename, fileLength);
            }
            else if (!exists)
            {
                stat = String.Format(CultureInfo.InvariantCulture, "{0} [{1}] does not exist", fileLabel, filename);
            }
            else
            {
                stat = String.Format(CultureInfo.InvariantCulture, "{0} [{1}] exists but length is zero", fileLabel, filename);
            }

            if (!exists || fileLength <= 0)
            {
                throw new Exception(String.Format(CultureInfo.InvariantCulture, "Error during " + fileLabel + " creation: " + stat));
            }
        }
    }
}
