/*
 * Adapts two assignable delegates to WPF's ICommand: CanExecute and Execute pass the parameter on
 * to them when they are set, and WPF's command manager decides when availability is checked again.
 */
using System;
using System.Windows.Input;

namespace Android_Data_Recovery.ViewModel
{
    public class SimpleCommand : ICommand
    {
        public Predicate<object> CanExecuteDelegate
        {
            get;
            set;
        }

        public Action<object> ExecuteDelegate
        {
            get;
            set;
        }

        /// <summary>
        /// With no predicate set, the command counts as executable for every parameter.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            if (CanExecuteDelegate != null)
                return CanExecuteDelegate(parameter);
            return true;
        }

        /// <summary>
        /// Handlers are handed to CommandManager.RequerySuggested instead of being stored, so WPF
        /// re-runs CanExecute on its own requery cycles and the class needs no method to raise the
        /// event.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        public void Execute(object parameter)
        {
            if (ExecuteDelegate != null)
                ExecuteDelegate(parameter);
        }
    }
}
