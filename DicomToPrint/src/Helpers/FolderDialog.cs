using System.Windows.Forms;

namespace DicomToPrint.Helpers
{
    public static class FolderDialog
    {
        /// <summary>Returns the chosen folder, or null when the user cancels.</summary>
        public static string SelectFolder(string title, string initialPath)
        {
            using (var dialog = new FolderBrowserDialog { Description = title, SelectedPath = initialPath ?? string.Empty })
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : null;
            }
        }
    }
}
