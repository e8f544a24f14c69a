using System.Windows;

namespace DicomToPrint.Helpers
{
    /// <summary>
    /// Shows a modal error box with one OK button; returns after the user closes it.
    /// </summary>
    public static class Notifier
    {
        public static void Error(string message)
        {
            MessageBox.Show(message, "Digital Anatomy Twin", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
