using System;
using System.Windows.Input;

namespace VallaVex.WindowsPhone7Unleashed
{
    /// <summary>
    /// An <see cref="ICommand"/> that runs the given action; it can always execute.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        readonly Action<object> executeAction;

        public DelegateCommand(Action<object> executeAction)
        {
            this.executeAction = executeAction;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            executeAction(parameter);
        }
    }
}
