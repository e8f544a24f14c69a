/*
 * Modal yes/no dialog whose texts come from a ConfirmationDialogOptions instance bound as
 * DataContext. The footer and button labels default to fixed strings when left unset. The primary
 * button sets DialogResult to true and the back button to false, so the caller's ShowDialog
 * returns that value.
 */
using System;
using System.Windows;

namespace DicomToPrint.Views
{
    public sealed class ConfirmationDialogOptions
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string SecondaryMessage { get; set; }
        public string FooterNote { get; set; } = "This cannot be undone!";
        public string PrimaryButtonText { get; set; } = "OK";
        public string BackButtonText { get; set; } = "Back";
    }

    public partial class ConfirmationDialog : Window
    {
        public ConfirmationDialog(ConfirmationDialogOptions options)
        {
            // Checked before InitializeComponent so that no window is built for missing options.
            if (options == null) throw new ArgumentNullException(nameof(options));

            InitializeComponent();
            DataContext = options;
        }

        private void PrimaryButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult is valid only when the dialog was opened with ShowDialog;
            // otherwise WPF throws.
            DialogResult = true;
            Close();
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
