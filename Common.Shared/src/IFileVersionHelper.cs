/*
 * Contract that turns an installer path into a version string.
 */
namespace Common.Shared
{
    public interface IFileVersionHelper
    {
        string GetVersionString(string installerPath);
    }
}
