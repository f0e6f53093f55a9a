// Stand-in for the shell's parameterless relay command (BelneLia.Visualisation.Controls.Support.Commands): runs its delegates; WPF asks it again when input changes.
using System;
using System.Windows.Input;

namespace BelneLia.Visualisation.Controls.Support.Commands
{
    /// <summary>A command that runs an action and asks an optional function whether it can run.</summary>
    public partial class RelayActionCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public RelayActionCommand(Action execute)
            : this(execute, null)
        {
        }

        public RelayActionCommand(Action execute, Func<bool> canExecute)
        {
            if (execute == null) throw new ArgumentNullException("execute");
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute();
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>Asks WPF to query every command's CanExecute again.</summary>
        public void RaiseCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
