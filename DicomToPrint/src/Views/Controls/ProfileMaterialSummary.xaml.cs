/*
 * Holds an icon, a title and a value string as dependency properties for a summary entry whose
 * layout comes from the markup loaded by InitializeComponent. The class adds no logic of its own,
 * so any formatting or visibility rules live in that markup or in whatever binds to these
 * properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DicomToPrint.Views.Controls
{
    /// <summary>
    /// Interaction logic for ProfileMaterialSummary.xaml
    /// </summary>
    public partial class ProfileMaterialSummary : UserControl
    {
        /// <summary>
        /// Defaults to null, so no image is supplied until one is set or bound.
        /// </summary>
        public static readonly DependencyProperty IconSourceProperty =
            DependencyProperty.Register(
                nameof(IconSource),
                typeof(ImageSource),
                typeof(ProfileMaterialSummary),
                new PropertyMetadata(null));

        /// <summary>
        /// Title and Value default to empty strings rather than null, so markup bound to them reads
        /// an empty string when nothing is set.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(
                nameof(Title),
                typeof(string),
                typeof(ProfileMaterialSummary),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                nameof(Value),
                typeof(string),
                typeof(ProfileMaterialSummary),
                new PropertyMetadata(string.Empty));

        public ImageSource IconSource
        {
            get => (ImageSource)GetValue(IconSourceProperty);
            set => SetValue(IconSourceProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public ProfileMaterialSummary()
        {
            InitializeComponent();
        }
    }
}
