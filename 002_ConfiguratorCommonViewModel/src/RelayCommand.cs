/*
 * Wraps two delegates as an ICommand: Execute calls the action with the parameter, CanExecute asks
 * the predicate, and a missing predicate makes the command always available.
 */
using System;
using System.Windows.Input;

namespace Configurator.CommonViewModel
{
    /// <summary>
    /// A command that relays Execute and CanExecute to delegates; without a canExecute it can
    /// always run.
    /// </summary>
    public class RelayCommand : ICommand
    {
        readonly Action<object> _execute;
        readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // A null action is refused here, so Execute never has to check it before the call.
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // With no predicate the parameter is ignored and nothing is called.
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
