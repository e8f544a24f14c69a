/*
 * Shows a warning by message key and product name, with optional Try Again and OK handlers. The
 * factory delegate builds one from the state table, the view, the action type and the WPF
 * dispatcher.
 */
using System.Windows;
using System.Windows.Threading;

namespace BootstrapperApp
{
    public interface IUiCreator
    {
        void ShowWarning(string messageKey = null, string productName = "", RoutedEventHandler onTryAgainClick = null, RoutedEventHandler onOkClick = null);
    }

    public delegate IUiCreator UiCreatorFactory(InstallerStateTable tbl, IMainView view, InstallerStateTable.InstallerActionType actionType, Dispatcher dispatcher);
}
