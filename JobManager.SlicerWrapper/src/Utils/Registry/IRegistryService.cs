/*
 * Contract returning the embedded root directory path as a string.
 */
namespace JobManager.SlicerWrapper.Utils.Registry {
    public interface IRegistryService {
        string GetEmbeddedRootDirectoryPath();
    }
}
