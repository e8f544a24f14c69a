/*
 * Gives fixed paths for this printer. The root is a ProgramData folder and the logs sit under it.
 * The config and backup paths are deliberately unusable placeholders.
 */
using System;
using System.IO;

namespace JobManager.SlicerWrapper.Utils.EmbeddedFiles.PathsProvider
{
	public class J55PathsProvider : BasePathsProvider, IPathsProvider
	{
		private const string EMBEDDED_ROOT_FOLDER_PATH = @"%ProgramData%\Brisavia\Cyclone";

		public J55PathsProvider()
		{
			// Expands %ProgramData% from the environment, and GetFullPath normalizes the result.
			EmbeddedRootFolderPath = Path.GetFullPath(Environment.ExpandEnvironmentVariables(EMBEDDED_ROOT_FOLDER_PATH));
			EmbeddedLogsFolderPath = Path.Combine(EmbeddedRootFolderPath, "Logs");

			// Ignore (invalid) config paths for J5
			EmbeddedConfigFolderPath = $@"C:\NON-EXISTENT\{Guid.NewGuid()}";
			// Each NewGuid call gives a different folder, so the config and backup paths differ
			// from each other and from one instance to the next.
			EmbeddedJobsConfigBackupFolderPath = $@"C:\NON-EXISTENT\{Guid.NewGuid()}";
		}

		public string EmbeddedRootFolderPath { get; }
		public string EmbeddedConfigFolderPath { get; }
		public string EmbeddedLogsFolderPath { get; }
		public string EmbeddedJobsConfigBackupFolderPath { get; }
	}
}
