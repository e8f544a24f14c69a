/*
 * Thin wrappers over System.IO file calls behind IFileService. Only ReadAllText adds behaviour of
 * its own: it retries reads that another process is blocking.
 */
using System;
using System.IO;
using System.Threading;

namespace GathererRefactor.Util
{
    public class FileService : IFileService
    {
        private const int NUMBER_OF_RETRIES = 3;
        private const int DELAY_ON_RETRY = 1000;

        public bool Exists(string filePath) => File.Exists(filePath);

        /// <summary>
        /// For a missing file, FileInfo.Length throws FileNotFoundException rather than the method
        /// returning false.
        /// </summary>
        public bool NotEmpty(string filePath) => new FileInfo(filePath).Length > 0;

        public string ReadAllText(string filePath)
        {
            // Makes up to three attempts, one second apart. After a sharing-violation IOException,
            // attempts 1 and 2 sleep and try again, while attempt 3 rethrows it. Any other
            // IOException is rethrown at once.
            for (var i = 1; i <= NUMBER_OF_RETRIES; ++i)
            {
                try
                {
                    return File.ReadAllText(filePath);
                }
                catch (IOException e)
                {
                    if (e.Message.StartsWith("The process cannot access the file") && i < NUMBER_OF_RETRIES)
                    {
                        Thread.Sleep(DELAY_ON_RETRY);
                        continue;
                    }
                    throw;
                }
            }

            // Unreachable, because each pass of the loop returns, continues or throws, but C#
            // still requires an exit after the loop.
            throw new Exception("This code should not be reached");
        }

        public void WriteAllText(string filePath, string content) => File.WriteAllText(filePath, content);

        public FileStream OpenRead(string filePath) => File.OpenRead(filePath);

        public void WriteAllBytes(string filePath, byte[] bytes) => File.WriteAllBytes(filePath, bytes);

        public byte[] ReadAllBytes(string filePath) => File.ReadAllBytes(filePath);
    }
}
