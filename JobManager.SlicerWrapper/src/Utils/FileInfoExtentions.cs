/*
 * Reports whether a file is in use by trying to open it for reading with no sharing allowed; an
 * IOException counts as locked.
 */
using System.IO;

namespace JobManager.SlicerWrapper.Utils
{
    public static class FileInfoExtentions
    {
        public static bool IsFileLocked(this FileInfo file)
        {
            try
            {
                using (FileStream stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    stream.Close();
                }
            }
            catch (IOException)
            {
                // FileNotFoundException is an IOException, so a missing file also reports true.
                // Other exceptions, such as UnauthorizedAccessException, propagate.
                return true;
            }

            return false;
        }
    }
}
