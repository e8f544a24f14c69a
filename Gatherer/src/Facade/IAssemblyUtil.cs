/*
 * Declares a single call that returns a version as a string.
 */
namespace Gatherer.Facade
{
    public interface IAssemblyUtil
    {
        string GetVersion();
    }
}
