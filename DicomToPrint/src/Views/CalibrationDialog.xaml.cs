/*
 * Window that hosts the calibration view. It builds a CalibrationViewModel, injecting the profiles
 * service when the caller supplies one. Every close path, including the close button, goes through
 * OnClosing, where the view model can veto the close. The title bar drags the borderless window,
 * and a button starts a process for the calibration guide address.
 */
using DicomToPrint.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using DicomToPrint.Interfaces;

namespace DicomToPrint.Views
{
    /// <summary>
    /// Interaction logic for CalibrationDialog.xaml
    /// </summary>
    public partial class CalibrationDialog : Window
    {
        /// <summary>
        /// Used when no profiles service is available; the view model is created without one.
        /// </summary>
        public CalibrationDialog()
        {
            InitializeComponent();
            this.DataContext = new CalibrationViewModel();
        }

        public CalibrationDialog(IProfilesService profilesService)
        {
            InitializeComponent();
            this.DataContext = new CalibrationViewModel(profilesService);
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the state check.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// ConfirmClose returning false cancels the close and skips the base handler. A DataContext
        /// of another type closes without asking.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (this.DataContext is CalibrationViewModel viewModel && !viewModel.ConfirmClose())
            {
                e.Cancel = true;
                return;
            }

            base.OnClosing(e);
        }

        private void CalibrationGuide_Click(object sender, RoutedEventArgs e)
        {
            // Starts a process with the guide address taken from DicomToPrintConsts.
            Process.Start(DicomToPrintConsts.CalibrationGuideUrl);
        }
    }
}
