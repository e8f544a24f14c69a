/*
 * Reads a slice count from example.txt in the test's base folder, then checks on a temporary file
 * how sections and keys are matched and that missing keys, sections and files read as empty.
 */
using System.IO;
using Xunit;

namespace VoxelFileCreateUtil.Tests
{
    public class IniFileTests
    {
        [Fact]
        public void BmpConfigurationGivesTheSliceCount()
        {
            // The example configuration shipped beside the program, read as HandleBmpCreationStage does.
            IniFile iniFile = new IniFile(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "example.txt"));

            // The stored value keeps its trailing semicolon, which is trimmed before parsing.
            Assert.Equal(3, int.Parse(iniFile.Read("Number of slices", "Build").TrimEnd(';')));
        }

        [Fact]
        public void KeysAndSectionsMatchWithoutCaseAndMissingOnesReadEmpty()
        {
            string path = Path.GetTempFileName();
            try
            {
                // The key under [Other] and the line starting with ';' must both be ignored,
                // leaving the differently cased key with spaces around '=' as the only match.
                File.WriteAllLines(path, new[] { "[Other]", "Number of slices=9;", "[build]", "; Number of slices=7;", "number OF slices = 12;" });
                IniFile iniFile = new IniFile(path);

                Assert.Equal("12;", iniFile.Read("Number of slices", "Build"));
                Assert.Equal("", iniFile.Read("Slice files", "Build"));
                Assert.Equal("", new IniFile(path + ".missing").Read("Number of slices", "Build"));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
