using System;
using System.IO;
using System.Text;

namespace DicomToPrint.Helpers
{
    /// <summary>
    /// Writes a file through a temporary file beside it, which is read back and checked before it
    /// replaces the target, so the target is either the old file or the new one, never a part.
    /// </summary>
    public sealed class AtomicFileWriter
    {
        /// <exception cref="ProfilePersistenceException">The content could not be written or failed the check.</exception>
        public void Write(string path, string content, Func<string, bool> verify)
        {
            string tempPath = path + ".tmp";
            try
            {
                File.WriteAllText(tempPath, content, Encoding.UTF8);
                if (verify != null && !verify(File.ReadAllText(tempPath)))
                {
                    File.Delete(tempPath);
                    throw new ProfilePersistenceException("The content written for '" + path + "' did not read back as valid.");
                }
                if (File.Exists(path))
                    File.Replace(tempPath, path, null);
                else
                    File.Move(tempPath, path);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                File.Delete(tempPath);
                throw new ProfilePersistenceException("Failed to write '" + path + "': " + ex.Message, ex);
            }
        }
    }
}
