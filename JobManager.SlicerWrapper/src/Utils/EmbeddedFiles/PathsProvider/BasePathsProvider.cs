/*
 * Base for the path providers: it computes the support folder, JM_SUPPORT_FILES under the temp
 * directory, once at construction.
 */
using System.IO;

namespace JobManager.SlicerWrapper.Utils.EmbeddedFiles.PathsProvider
{
	public abstract class BasePathsProvider
	{
		private const string JM_SUPPORT_TEMP_FILES_FOLDER_PATH = "JM_SUPPORT_FILES";

		protected BasePathsProvider()
		{
			TempSupportFolderPath = Path.Combine(Path.GetTempPath(), JM_SUPPORT_TEMP_FILES_FOLDER_PATH);
		}

		public string TempSupportFolderPath { get; }
	}
}
