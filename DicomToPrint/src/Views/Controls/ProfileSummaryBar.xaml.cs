using System.Windows.Controls;

namespace DicomToPrint.Views.Controls
{
    /// <summary>
    /// Interaction logic for ProfileSummaryBar.xaml
    /// </summary>
    public partial class ProfileSummaryBar : UserControl
    {
        /// <summary>
        /// Layout is entirely defined in XAML; no properties or logic.
        /// </summary>
        public ProfileSummaryBar()
        {
            InitializeComponent();
        }
    }
}
