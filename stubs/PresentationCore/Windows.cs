// Stand-in for WPF's PresentationCore (absent from Mono): the System.Windows types the installer's state table meets, so it runs in tests here.
namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Hidden,
        Collapsed
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
}
