/*
 * Checks that DatabasesPathHelper resolves the client database under the folder named by
 * COMMON_SHARED_TESTS_DATA. The test points that variable at a fresh temporary folder holding an
 * empty ClientDB/Studio.sqlite, and expects FileNotFoundException once that file is gone.
 */
using System;
using System.IO;
using Xunit;

namespace Common.Shared.Tests
{
    public class DatabasesPathHelperTests
    {
        [Fact]
        public void ClientDatabasePath_ResolvesFromSetting_AndThrowsForMissingFile()
        {
            string dataFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(dataFolder, "ClientDB"));
            File.WriteAllText(Path.Combine(dataFolder, "ClientDB", "Studio.sqlite"), "");
            Environment.SetEnvironmentVariable("COMMON_SHARED_TESTS_DATA", dataFolder);
            try
            {
                var helper = new DatabasesPathHelper();

                string dbPath = helper.GetPolyJetClientDatabasePath("StudioDataFolder");
                Assert.StartsWith(dataFolder, dbPath);
                Assert.True(File.Exists(dbPath));

                // The folder and the environment variable stay in place, so the next call differs
                // from the first only by the missing file.
                File.Delete(dbPath);
                Assert.Throws<FileNotFoundException>(() => helper.GetPolyJetClientDatabasePath("StudioDataFolder"));
            }
            finally
            {
                // Runs even when an assertion fails, and removes the folder recursively with
                // whatever it still holds.
                Directory.Delete(dataFolder, true);
            }
        }
    }
}
