// Stand-in for the shell's relay command (BelneLia.Visualisation.Controls.Support.Commands): runs its delegates.
using System;
using System.Windows.Input;

namespace BelneLia.Visualisation.Controls.Support.Commands
{
    /// <summary>A command that runs an action and asks an optional predicate whether it can run.</summary>
    public partial class RelayActionCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Predicate<T> _canExecute;

        public RelayActionCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        public RelayActionCommand(Action<T> execute, Predicate<T> canExecute)
        {
            if (execute == null) throw new ArgumentNullException("execute");
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter == null ? default(T) : (T)parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter == null ? default(T) : (T)parameter);
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }
}
