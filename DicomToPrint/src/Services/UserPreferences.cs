/*
 * Exposes the input folder path stored in application settings; assignments stay in memory until
 * Save persists them.
 */
using DicomToPrint.Interfaces;
using DicomToPrint.Properties;

namespace DicomToPrint.Services
{
    public sealed class UserPreferences : IUserPreferences
    {
        public string InputFolderPath
        {
            get { return Settings.Default.InputFolderPath; }
            set { Settings.Default.InputFolderPath = value; }
        }

        public void Save()
        {
            Settings.Default.Save();
        }
    }
}
