/*
 * Takes the embedded root from the registry service and places Configs and Log beneath it, with
 * the job config backup folder nested inside Configs. The temp support folder comes from the base
 * constructor, which runs before this one. All paths are fixed once the constructor has run.
 */
using JobManager.SlicerWrapper.Utils.Registry;
using System;
using System.IO;

namespace JobManager.SlicerWrapper.Utils.EmbeddedFiles.PathsProvider
{
	public class DefaultRegistryPathsProvider : BasePathsProvider, IPathsProvider
	{
		public DefaultRegistryPathsProvider(IRegistryService registryService)
		{
			if (registryService == null)
			{
				throw new ArgumentNullException(nameof(registryService));
			}
			EmbeddedRootFolderPath = registryService.GetEmbeddedRootDirectoryPath();
			EmbeddedConfigFolderPath = Path.Combine(EmbeddedRootFolderPath, "Configs");
			EmbeddedLogsFolderPath = Path.Combine(EmbeddedRootFolderPath, "Log");
			EmbeddedJobsConfigBackupFolderPath = Path.Combine(EmbeddedConfigFolderPath, "JobsConfigParametersBackup");
		}

		public string EmbeddedRootFolderPath { get; }
		public string EmbeddedConfigFolderPath { get; }
		public string EmbeddedLogsFolderPath { get; }
		public string EmbeddedJobsConfigBackupFolderPath { get; }
	}
}
