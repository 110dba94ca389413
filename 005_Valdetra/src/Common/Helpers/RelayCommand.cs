/*
 * Command that runs the action it was built from with the command parameter. It is always
 * executable and uses no WPF type, so view models that hold it also run outside WPF.
 */
using System;
using System.Windows.Input;

namespace Valdetra.Common.Helpers
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public RelayCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => execute(parameter);
    }
}
