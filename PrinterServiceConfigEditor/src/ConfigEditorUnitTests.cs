/*
 * NUnit tests that run ConfigEditor against a shared TestData config.json whose DriverLoadList
 * must start as exactly the two names in DefaultDrivers, in that order. They check that a missing
 * file yields no config and an empty list, that Add and Remove round-trip in memory, and that a
 * saved change is read back by a fresh editor. SaveConfig is the only test that writes to disk,
 * and it removes the added driver and saves again so the file returns to its starting state for
 * the other tests.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using NUnit.Framework;

namespace PrinterServiceConfigEditor
{
    [TestFixture]
    internal class ConfigEditorUnitTests
    {
        private static readonly List<string> DefaultDrivers =
            new List<string> { "AlveRia", "PrinterDriverFDM" };

        private static readonly string NewDriverName = "newdriver";

        /// <summary>
        /// CallerFilePath fills in the compile-time path of this source file, so the test data is
        /// found relative to the source tree rather than the working directory.
        /// </summary>
        private static string GetThisDirectoryPath([CallerFilePath] string path = null)
        {
            return Path.GetDirectoryName(path);
        }

        private string TestConfigFile =>
            Path.GetFullPath(GetThisDirectoryPath() + "..\\..\\PrinterServiceConfigEditor\\TestData\\config.json");

        [Test(Description = "Invalid config file path should not break anything")]
        public void TestInvalidConfigFilePath()
        {
            var configEditor = new ConfigEditor("/i/do/not/exist");
            Assert.IsNull(configEditor.GetJsonConfig());
            Assert.IsEmpty(configEditor.GetDriverLoadList());
        }

        [Test(Description = "Add new driver to list of drivers to load")]
        public void AddNewDriver()
        {
            var configEditor = new ConfigEditor(TestConfigFile);
            // NUnit compares the two lists element by element, so both order and count must match.
            Assert.AreEqual(DefaultDrivers, configEditor.GetDriverLoadList());

            configEditor.UpdateDriverLoadList(NewDriverName, DriverLoadListOperations.Add);
            // With the new name appended the list has three entries, so it no longer equals the
            // two defaults.
            Assert.AreNotEqual(DefaultDrivers, configEditor.GetDriverLoadList());

            // Find returns null when no entry matches; the asserts that follow rely on this.
            var actualName = configEditor.GetDriverLoadList().Find(name => NewDriverName == name);
            Assert.IsNotNull(actualName);
            Assert.AreEqual(NewDriverName, actualName);
        }

        [Test(Description = "Remove driver from list of drivers to load")]
        public void RemoveDriver()
        {
            var configEditor = new ConfigEditor(TestConfigFile);
            configEditor.UpdateDriverLoadList(NewDriverName, DriverLoadListOperations.Add);
            Assert.AreNotEqual(DefaultDrivers, configEditor.GetDriverLoadList());

            var actualName = configEditor.GetDriverLoadList().Find(name => NewDriverName == name);
            Assert.IsNotNull(actualName);
            Assert.AreEqual(NewDriverName, actualName);

            configEditor.UpdateDriverLoadList(NewDriverName, DriverLoadListOperations.Remove);
            // Removing the one added entry brings the list back to the original two elements.
            Assert.AreEqual(DefaultDrivers, configEditor.GetDriverLoadList());

            actualName = configEditor.GetDriverLoadList().Find(name => NewDriverName == name);
            Assert.IsNull(actualName);
        }

        [Test(Description = "Save config to file with new driver")]
        public void SaveConfig()
        {
            var configEditor = new ConfigEditor(TestConfigFile);
            configEditor.UpdateDriverLoadList(NewDriverName, DriverLoadListOperations.Add);
            Assert.AreNotEqual(DefaultDrivers, configEditor.GetDriverLoadList());

            var actualName = configEditor.GetDriverLoadList().Find(name => NewDriverName == name);
            Assert.IsNotNull(actualName);
            Assert.AreEqual(NewDriverName, actualName);
            configEditor.Save();

            // A second editor rereads the file, which shows the change reached disk and was not
            // only held in the first editor's memory.
            var actualConfigEditor = new ConfigEditor(TestConfigFile);
            Assert.AreNotEqual(DefaultDrivers, actualConfigEditor.GetDriverLoadList());

            actualConfigEditor.UpdateDriverLoadList(NewDriverName, DriverLoadListOperations.Remove);
            Assert.AreEqual(DefaultDrivers, actualConfigEditor.GetDriverLoadList());

            actualName = actualConfigEditor.GetDriverLoadList().Find(name => NewDriverName == name);
            Assert.IsNull(actualName);
            // Writing the restored list lets later runs start from DefaultDrivers again.
            actualConfigEditor.Save();
        }
    }
}
