/*
 * Code-behind for the popup window that UiCreator fills and shows; the constructor loads its XAML
 * layout, and CloseThreadSafe closes it from any thread.
 */
namespace BootstrapperApp
{
    /// <summary>
    /// Interaction logic for MessageBox.xaml
    /// </summary>
    public partial class MessageBox : System.Windows.Window
    {

        public MessageBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When called off the window's thread, the close runs synchronously through its
        /// dispatcher.
        /// </summary>
        public void CloseThreadSafe()
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new System.Action(() => { this.Close(); }));
                return;
            }

            this.Close();
        }

        private void OkButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void TryAgainButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void YesButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }
    }
}
