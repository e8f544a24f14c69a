// Stand-in for WPF's PresentationFramework (absent from Mono): the types the installer's state table needs to load, so it runs in tests here.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    /// <summary>
    /// The base of the installer's popup window, which no test shows.
    /// </summary>
    public class Window
    {
    }
}

namespace System.Windows.Controls
{
    /// <summary>
    /// The popup window's text and buttons, named only so that the popup's type loads.
    /// </summary>
    public class TextBlock
    {
    }

    public class Button
    {
    }
}

namespace System.Windows.Shell
{
    public enum TaskbarItemProgressState
    {
        None,
        Indeterminate,
        Normal,
        Error,
        Paused
    }
}
