/*
 * Contracts for the embedded folder paths (root, config, logs, job-config backup and temp support)
 * and for a factory that returns the provider's Type rather than an instance.
 */
namespace JobManager.SlicerWrapper.Utils.EmbeddedFiles.PathsProvider {
    public interface IPathsProvider {
        string EmbeddedRootFolderPath { get; }

        string EmbeddedConfigFolderPath { get; }

        string EmbeddedLogsFolderPath { get; }

        string EmbeddedJobsConfigBackupFolderPath { get; }

        string TempSupportFolderPath { get; }
    }

    public interface IPathsProviderFactory {
        System.Type GetPathsProviderType();
    }
}
