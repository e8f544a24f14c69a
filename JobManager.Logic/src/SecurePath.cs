/*
 * Joins a base folder with a relative path, returning null when the relative part holds "..", ":"
 * or invalid path characters, or when the base would be ignored.
 */
using System.IO;

namespace JobManager.Logic
{
    public class SecurePath
    {
        public static string Combine(string path1, string path2)
        {
            if (!IsSecurePath(path2))
            {
                return null;
            }

            string fullPath = Path.Combine(path1, path2);
            // Path.Combine returns path2 unchanged when it is rooted, e.g. "\x", or when path1 is
            // empty, so a result equal to path2 returns null.
            if (!fullPath.Equals(path2))
            {
                return fullPath;
            }
            
            return null;
        }

        public static bool IsSecurePath(string path)
        {
            var hasInvalidChars = path.IndexOfAny(Path.GetInvalidPathChars()) >= 0;
            return !path.Contains("..") && !path.Contains(":") && !hasInvalidChars;
        }
    }
}
