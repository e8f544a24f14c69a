/*
 * Shows modal confirmation dialogs for deleting an HU profile and for cancelling a process. Each
 * one is built from ConfirmationDialogOptions and returns true only when the user accepts. Both
 * public methods go through Confirm, which parents the dialog to the currently active window, or
 * to the main window when none is active.
 */
using DicomToPrint.Interfaces;
using DicomToPrint.Views;
using System.Windows;

namespace DicomToPrint.Services
{
    public sealed class ConfirmationService : IConfirmationService
    {
        public bool ConfirmDeleteProfile()
        {
            return Confirm(new ConfirmationDialogOptions
            {
                Title = "Delete HU Profile",
                Message = "Are you sure you want to delete the HU Profile?",
                FooterNote = "This cannot be undone!",
                PrimaryButtonText = "Delete",
                BackButtonText = "Back"
            });
        }

        public bool ConfirmCancelProcess()
        {
            return Confirm(new ConfirmationDialogOptions
            {
                Title = "Cancel Confirmation",
                Message = "Are you sure you want to cancel?",
                SecondaryMessage = "Any changes made in this step will be discarded.",
                FooterNote = "This cannot be undone!",
                PrimaryButtonText = "Cancel",
                BackButtonText = "Back"
            });
        }

        private static bool Confirm(ConfirmationDialogOptions options)
        {
            var dialog = new ConfirmationDialog(options)
            {
                Owner = ResolveOwner()
            };

            // ShowDialog returns a nullable bool, so a dialog closed without a result (null)
            // counts the same as an explicit refusal.
            return dialog.ShowDialog() == true;
        }

        /// <summary>
        /// Returns null when no WPF Application exists, which leaves the dialog unowned; otherwise
        /// the first active window found is chosen over MainWindow.
        /// </summary>
        private static Window ResolveOwner()
        {
            if (Application.Current == null)
            {
                return null;
            }

            foreach (Window window in Application.Current.Windows)
            {
                if (window.IsActive)
                {
                    return window;
                }
            }

            return Application.Current.MainWindow;
        }
    }
}
