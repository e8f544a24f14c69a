/*
 * Wraps an action and an optional predicate as a command; with no predicate it can always run.
 * Execute checks the predicate again, so a call while disabled does nothing. The command parameter
 * is ignored, and bound controls requery only when the owner calls RaiseCanExecuteChanged.
 */
using System;

namespace DicomToPrint.Commands
{
    /// <summary>
    /// Synchronous counterpart of <see cref="AsyncRelayCommand"/>: runs an action when the
    /// optional predicate allows it.
    /// </summary>
    public sealed class RelayCommand : IRefreshableCommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public RelayCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter)) _execute();
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
