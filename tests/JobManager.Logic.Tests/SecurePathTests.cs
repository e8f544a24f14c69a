/*
 * Checks that SecurePath.Combine puts a plain file name under the base, and returns null for a
 * name containing "..", a drive prefix or a rooted path.
 */
using System.IO;
using JobManager.Logic;
using Xunit;

namespace JobManager.Logic.Tests
{
    public class SecurePathTests
    {
        [Fact]
        public void CombinePutsAPlainTokenUnderTheBaseAndRefusesTokensThatLeaveIt()
        {
            var basePath = Path.Combine(Path.GetTempPath(), "MACUploadFiles");

            Assert.Equal(Path.Combine(basePath, "printjob1.objzf"), SecurePath.Combine(basePath, "printjob1.objzf"));

            Assert.Null(SecurePath.Combine(basePath, Path.Combine("..", "secret.objzf")));
            // Any "..", even one inside a file name, is refused.
            Assert.Null(SecurePath.Combine(basePath, "a..b.objzf"));
            Assert.Null(SecurePath.Combine(basePath, "c:printjob1.objzf"));
            Assert.Null(SecurePath.Combine(basePath, Path.Combine(Path.GetTempPath(), "printjob1.objzf")));
        }
    }
}
