/*
 * Each test points ConfigUtils at user_config.json in a GCPrint folder of its own temporary
 * directory. It sets the language and, in some tests, the region, then parses the file back. The
 * tests cover a new file, a file with existing settings, and one that is not valid JSON.
 */
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BootstrapperApp.Tests
{
    /// <summary>
    /// After a successful apply the state table writes the chosen language and the region into the
    /// print application's user_config.json through ConfigUtils.
    /// </summary>
    public class UserConfigTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "UserConfigTests_" + Guid.NewGuid().ToString("N"));
        private readonly string _path;

        public UserConfigTests()
        {
            // Only the path is set here. The folder is not created, so in the first test
            // ConfigUtils has to create the folder and the file itself.
            _path = Path.Combine(_dir, "GCPrint", "user_config.json");
        }

        public void Dispose()
        {
            // Directory.Delete throws if the directory is missing, which would happen if a test
            // never created it.
            if (Directory.Exists(_dir))
            {
                Directory.Delete(_dir, true);
            }
        }

        [Fact]
        public void TheChosenLanguageAndTheRegionAreWrittenToANewConfig()
        {
            var configUtils = new ConfigUtils(_path);

            configUtils.SetPrintApplicationLanguage("de");
            configUtils.SetUserLocation();

            var config = JObject.Parse(File.ReadAllText(_path));
            Assert.Equal("de", (string)config["i18n"]["lng"]);
            // When no region is present, the region is taken from RegionInfo.CurrentRegion.
            Assert.Equal(RegionInfo.CurrentRegion.Name, (string)config["region"]);
            Assert.Equal("de", configUtils.GetPrintApplicationLanguage());
        }

        [Fact]
        public void ARegionAlreadyChosenAndOtherSettingsAreKept()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            // The existing region "NZ", an unrelated key and an old language "en" are written
            // beforehand.
            File.WriteAllText(_path, "{ 'region': 'NZ', 'lastKnownEmail': 'a@b.example', 'i18n': { 'lng': 'en' } }");
            var configUtils = new ConfigUtils(_path);

            configUtils.SetPrintApplicationLanguage("fr");
            configUtils.SetUserLocation();

            var config = JObject.Parse(File.ReadAllText(_path));
            Assert.Equal("fr", (string)config["i18n"]["lng"]);
            // The existing region is kept and is not replaced by the current region.
            Assert.Equal("NZ", (string)config["region"]);
            Assert.Equal("a@b.example", (string)config["lastKnownEmail"]);
        }

        [Fact]
        public void AMalformedConfigIsMovedAsideAndReplaced()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, "{ not json");
            var configUtils = new ConfigUtils(_path);

            configUtils.SetPrintApplicationLanguage("en");

            Assert.Equal("en", (string)JObject.Parse(File.ReadAllText(_path))["i18n"]["lng"]);
            // Exactly one file matching "user_config.json_*.json" must sit beside the new config.
            Assert.Single(Directory.GetFiles(Path.GetDirectoryName(_path), "user_config.json_*.json"));
        }
    }
}
