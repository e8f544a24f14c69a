/*
 * Main startup window whose view model comes from StartupCompositionRoot. It opens the calibration
 * dialog, passing on the view model's profiles service. Closing is guarded: unless the view model
 * allows a silent close, the user must confirm, after which the running process is cancelled and
 * the whole application shuts down. A flag remembers the approval, so the close raised again
 * during shutdown passes through without a second prompt.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DicomToPrint.Composition;
using DicomToPrint.Services;
using DicomToPrint.ViewModels;

namespace DicomToPrint.Views
{
    /// <summary>
    /// Interaction logic for StartupWindow.xaml
    /// </summary>
    public partial class StartupWindow : Window
    {
        /// <summary>
        /// Set once the user has confirmed; it short-circuits later Closing events.
        /// </summary>
        private bool _closeApproved;

        public StartupWindow()
        {
            InitializeComponent();
            this.DataContext = StartupCompositionRoot.CreateStartupViewModel();
            this.Closing += StartupWindow_Closing;
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void CalibrationButton_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as StartupViewModel;
            // Falls back to a dialog without a profiles service when the DataContext is not a
            // StartupViewModel.
            var calibrationDialog = viewModel == null
                ? new Views.CalibrationDialog()
                : new Views.CalibrationDialog(viewModel.ProfilesService);
            // An owned dialog stays above this window; ShowDialog blocks until it closes.
            calibrationDialog.Owner = this;
            calibrationDialog.ShowDialog();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void StartupWindow_Closing(object sender, CancelEventArgs e)
        {
            if (_closeApproved || CanCloseWithoutConfirmation())
            {
                return;
            }

            // The user declined, so the window stays open and the process keeps running.
            if (!ConfirmClose())
            {
                e.Cancel = true;
                return;
            }

            // Set before Shutdown so that the Closing event raised again during shutdown returns
            // at the first check.
            _closeApproved = true;
            var viewModel = this.DataContext as StartupViewModel;
            viewModel.CancelProcess();
            Application.Current.Shutdown();
        }

        private bool CanCloseWithoutConfirmation()
        {
            var viewModel = this.DataContext as StartupViewModel;
            // A missing or mistyped view model counts as "needs confirmation".
            return viewModel != null && viewModel.CanCloseWithoutConfirmation;
        }

        private bool ConfirmClose()
        {
            return new ConfirmationService().ConfirmCancelProcess();
        }
    }

}
