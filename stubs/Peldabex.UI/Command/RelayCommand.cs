// Stand-in for the maker's UI library: an ICommand that runs a delegate.
// It uses no WPF type, so view models holding it also run where WPF is absent.
using System;
using System.Windows.Input;

namespace Peldabex.UI.Command
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Never raised: a bound control reads CanExecute when it binds the command.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
