using System.Windows.Input;

namespace DicomToPrint.Commands
{
    /// <summary>
    /// Command that can externally be refreshed (re-evaluating CanExecute)
    /// without raising a full property changed event for its bindings.
    /// </summary>
    public interface IRefreshableCommand : ICommand
    {
        /// <summary>
        /// Call this when state read by the command's predicate changes.
        /// </summary>
        void RaiseCanExecuteChanged();
    }
}
