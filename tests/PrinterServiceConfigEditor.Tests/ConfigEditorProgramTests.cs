using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;
using NUnit.Framework;
using PrinterService.Config;

namespace PrinterServiceConfigEditor.Tests
{
    [TestFixture]
    internal class ConfigEditorProgramTests
    {
        private string _home;
        private string ConfigFile => Path.Combine(_home, ".config", "Brisavia, Inc", "PrinterService", "config.json");

        [SetUp]
        public void CreateUserConfig()
        {
            _home = Path.Combine(Path.GetTempPath(), "ps-editor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFile));
            File.WriteAllText(ConfigFile, "{ \"DriverLoadList\": \"['PrinterService']\" }");
        }

        [TearDown]
        public void DeleteHome()
        {
            Directory.Delete(_home, true);
        }

        private int RunEditor(string arguments)
        {
            var exe = Path.Combine(TestContext.CurrentContext.TestDirectory, "PrinterServiceConfigEditor.exe");
            var startInfo = new ProcessStartInfo("mono", $"\"{exe}\" {arguments}") { UseShellExecute = false, RedirectStandardOutput = true };
            startInfo.EnvironmentVariables["HOME"] = _home;
            startInfo.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(_home, ".config");
            using (var process = Process.Start(startInfo))
            {
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// The list as the printer service reads it from the user's config.json.
        /// </summary>
        private List<string> ServiceDriverLoadList() =>
            JsonConvert.DeserializeObject<List<string>>(new JsonPrinterServiceConfig(ConfigFile, "PrinterService").DriverLoadList);

        [Test]
        public void AddDriverThenRemoveDriverChangeTheServiceDriverList()
        {
            Assert.AreEqual(0, RunEditor("AddDriver -d PrinterDriverFDM"));
            Assert.AreEqual(new List<string> { "PrinterService", "PrinterDriverFDM" }, ServiceDriverLoadList());

            Assert.AreEqual(0, RunEditor("RemoveDriver --driver=PrinterDriverFDM"));
            Assert.AreEqual(new List<string> { "PrinterService" }, ServiceDriverLoadList());
        }

        [Test]
        public void ACommandWithoutItsDriverOptionChangesNothing()
        {
            Assert.AreNotEqual(0, RunEditor("AddDriver"));
            Assert.AreEqual(new List<string> { "PrinterService" }, ServiceDriverLoadList());
        }
    }
}
