/*
 * Wraps basic file operations behind IFileUtil. Text reads get a short retry loop, so a file that
 * another process holds open for a moment can still be read. Existence checks, size checks and
 * writes go straight to System.IO.
 */
using System.IO;

namespace Gatherer.Facade
{
    public class FileUtil : IFileUtil
    {
        private const int NumberOfRetries = 3;
        private const int DelayOnRetry = 1000;

        public bool Exists(string filePath)
        {
            return File.Exists(filePath);
        }

        /// <summary>
        /// FileInfo.Length throws when the file does not exist, so callers should check Exists
        /// first.
        /// </summary>
        public bool NotEmpty(string filePath)
        {
            return new FileInfo(filePath).Length > 0;
        }

        public string ReadAllText(string filePath)
        {
            // Makes up to three attempts with one second between them. Only an IOException whose
            // message says the file is in use is retried, and never on the third attempt, so the
            // last failure reaches the caller.
            for (int i = 1; i <= NumberOfRetries; ++i)
            {
                try
                {
                    return File.ReadAllText(filePath);
                }
                catch (IOException e) when (i < NumberOfRetries && e.Message.StartsWith("The process cannot access the file"))
                {
                    // You may check error code to filter some exceptions, not every error
                    // can be recovered.
                    System.Threading.Thread.Sleep(DelayOnRetry);
                }
            }

            // This is never reached
            throw new System.Exception("This code should not be reached");
        }

        public void WriteAllText(string filePath, string content)
        {
            File.WriteAllText(filePath, content);
        }
    }
}
