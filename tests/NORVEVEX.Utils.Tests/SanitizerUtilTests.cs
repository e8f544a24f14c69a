/*
 * Checks that the sanitizer helpers replace unsafe characters in strings and file names, and that
 * a failed write through a safe path keeps the target file unchanged.
 */
using System;
using System.IO;
using NORVEVEX.Utils;
using Xunit;

namespace NORVEVEX.Utils.Tests
{
    public class SanitizerUtilTests
    {
        [Fact]
        public void UnsafeStringsAndFileNamesBecomeSafeAndSafeOnesStay()
        {
            Assert.True(SanitizerUtil.IsStringUnsafe("my part [v2].stl"));
            // Every space, bracket and dot becomes an underscore. The space before "[" and the "]"
            // before "." each give a double underscore.
            Assert.Equal("my_part__v2__stl", SanitizerUtil.SanitizeString("my part [v2].stl"));
            // Characters passed as allowed are kept: '-' stays while the space is replaced.
            Assert.Equal("a-b_c", SanitizerUtil.SanitizeString("a-b c", new[] { '-' }));

            Assert.True(SanitizerUtil.IsFilenameUnsafe("dir/my part.tar.gz"));
            string safe = SanitizerUtil.FindSafeFilepath("dir/my part.tar.gz");
            // The safe path keeps a two-part extension whole.
            Assert.EndsWith(".tar.gz", safe);
            Assert.False(SanitizerUtil.IsFilenameUnsafe(safe));

            Assert.False(SanitizerUtil.IsStringUnsafe("part_01"));
            Assert.Equal("part_01", SanitizerUtil.SanitizeString("part_01"));
        }

        [Fact]
        public void AFailedWriteToAnUnsafeNameLeavesTheExistingFileAsItWas()
        {
            string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            string output = Path.Combine(directory, "my part.cmb");
            File.WriteAllText(output, "original");
            try
            {
                // The callback writes to the safe path it is given and then throws. The
                // IOException must reach the caller, and the original file must still hold its old
                // text.
                Assert.Throws<IOException>(() => SanitizerUtil.OutputToSafePath<int>(output, safe =>
                {
                    File.WriteAllText(safe, "half");
                    throw new IOException("merge failed");
                }));
                Assert.Equal("original", File.ReadAllText(output));
            }
            finally
            {
                // Runs even when an assertion fails, so the temp directory is always removed.
                Directory.Delete(directory, true);
            }
        }
    }
}
