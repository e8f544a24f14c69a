using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace DicomToPrint.Commands
{
    /// <summary>
    /// Asynchronous implementation of <see cref="ICommand"/>. The async command wraps an async
    /// delegate and a boolean predicate; on Execute the bound callable is awaited on the UI
    /// thread, and CanExecuteChanged is raised when the executing state changes.
    /// </summary>
    public sealed class AsyncRelayCommand : IRefreshableCommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;
        private readonly Action<Exception> _onException;
        private bool _isExecuting;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="execute">Method used during execution of the command</param>
        public AsyncRelayCommand(Func<Task> execute) : this(execute, null, null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="execute">Method used during execution of the command</param>
        /// <param name="canExecute">Function used to check if command is executable</param>
        public AsyncRelayCommand(Func<Task> execute, Func<bool> canExecute) : this(execute, canExecute, null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="execute">Method used during execution of the command</param>
        /// <param name="canExecute">Function used to check if command is executable</param>
        /// <param name="onException">Method used when exception is thrown during execution of the command. If omitted, the execution throws any exception raised by the async delegate.</param>
        public AsyncRelayCommand(Func<Task> execute, Func<bool> canExecute, Action<Exception> onException)
        {
            if (execute == null) throw new ArgumentNullException(nameof(execute));
            _execute = execute;
            _canExecute = canExecute;
            _onException = onException;
        }

        /// <summary>
        /// Event that needs to be raised when predicate's method are changed
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <inheritdoc />
        public bool CanExecute(object parameter)
        {
            // Blocks re-entry while the task is awaited, so a second click cannot start another
            // run.
            if (_isExecuting) return false;
            if (_canExecute == null) return true;
            return _canExecute();
        }

        /// <inheritdoc />
        public async void Execute(object parameter)
        {
            // Rechecked because Execute can be invoked without a prior CanExecute call.
            if (!CanExecute(parameter)) return;
            try
            {
                // Set before raising the event so bound controls disable immediately.
                _isExecuting = true;
                RaiseCanExecuteChanged();
                await _execute();
            }
            catch (Exception ex)
            {
                // Without a handler the exception is rethrown from an async void method and
                // surfaces on the captured synchronisation context.
                if (_onException != null) _onException(ex);
                else throw;
            }
            finally
            {
                // Reset in finally so the command becomes usable again even after a failure.
                _isExecuting = false;
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Method used to raise CanExecuteChanged event
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler != null) handler(this, EventArgs.Empty);
            // Also asks WPF to requery every command, not just subscribers of this one.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
