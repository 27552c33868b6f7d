/*
 * Adapts delegates to ICommand for WPF bindings. Execute and CanExecute cast the binding parameter
 * to T and call the stored delegates. CanExecuteChanged forwards to
 * CommandManager.RequerySuggested, so WPF decides when to re-query. The non-generic subclass fixes
 * T to object.
 */
using System;
using System.Windows.Input;

namespace SensorExpertGUI.ViewModel.Commands
{
    public class BindingCommand<T> : ICommand
    {
        private Action<T> executeCode;

        private Func<T, bool> canExecuteCheckerCode;

        public BindingCommand(Action<T> toRun, Func<T, bool> canRun = null)
        {
            executeCode = toRun;
            // Without a check delegate the command can always run.
            canExecuteCheckerCode = canRun ?? (_ => true);
        }

        ///<summary>Method to be run when the command is executed.</summary>
        public void Execute(object parameter = null)
        {
            // The cast throws InvalidCastException when the parameter isn't a T, and a null
            // parameter fails for a value-type T.
            executeCode((T)parameter);
        }

        ///<summary>Triggered on change whether or not the command can currently run.</summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        ///<summary>Method to check if the command can currently be run.</summary>
        public bool CanExecute(object parameter)
        {
            return canExecuteCheckerCode((T)parameter);
        }
    }

    public class BindingCommand : BindingCommand<object>
    {
        public BindingCommand(Action<object> execute) : base(execute)
        {
        }

        public BindingCommand(Action<object> execute, Func<object, bool> canExecute) : base(execute, canExecute)
        {
        }
    }
}
