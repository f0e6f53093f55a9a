/*
 * A command that is always disabled: CanExecute returns false and Execute does nothing.
 */
using System;
using System.Windows.Input;

namespace HysysShell
{
    public class DisableCommandFallback : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return false;
        }

        /// <summary>
        /// Never raised, since the answer from CanExecute never changes.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
        }
    }
}
