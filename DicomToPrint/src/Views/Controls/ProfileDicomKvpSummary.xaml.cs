/*
 * Shows a nullable integer held in the Kvp dependency property, which defaults to null. The class
 * only stores the value, and the markup loaded by InitializeComponent decides how it appears.
 */
using System.Windows;
using System.Windows.Controls;

namespace DicomToPrint.Views.Controls
{
    /// <summary>
    /// Interaction logic for ProfileDicomKvpSummary.xaml
    /// </summary>
    public partial class ProfileDicomKvpSummary : UserControl
    {
        public static readonly DependencyProperty KvpProperty =
            DependencyProperty.Register(
                nameof(Kvp),
                typeof(int?),
                typeof(ProfileDicomKvpSummary),
                new PropertyMetadata(null));

        public int? Kvp
        {
            get => (int?)GetValue(KvpProperty);
            set => SetValue(KvpProperty, value);
        }

        public ProfileDicomKvpSummary()
        {
            InitializeComponent();
        }
    }
}
