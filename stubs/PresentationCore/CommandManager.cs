// Stand-in for WPF's PresentationCore (absent from Mono), so that view models run in tests here.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows.Input
{
    public static class CommandManager
    {
        /// <summary>
        /// WPF re-queries the CanExecute of commands bound in its windows; with no windows here there
        /// is nothing to re-query.
        /// </summary>
        public static void InvalidateRequerySuggested()
        {
        }
    }
}
