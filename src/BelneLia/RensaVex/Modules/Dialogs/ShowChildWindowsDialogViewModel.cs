/*
 * Backs a dialog window with two choices: each command sets the window's DialogResult and closes
 * it, true for leave-open and false for don't-open. The caller must assign View first, or both
 * commands do nothing.
 */
using System.ComponentModel;
using System.Windows;
using Microsoft.Practices.Composite.Presentation.Commands;
using System.Windows.Input;


namespace BelneLia.RensaVex.Modules.Dialogs
{
    public class ShowChildWindowsDialogViewModel : DependencyObject, INotifyPropertyChanged
    {
        #region Constructor

        public ShowChildWindowsDialogViewModel(IUnityContainer container)
        {
            UnityContainer = container;            
        }

       
       
        
        #endregion

        #region Properties
        private IUnityContainer UnityContainer { get; set; }
        /// <summary>
        /// Stays null until the caller assigns it; both commands check it before touching the
        /// window.
        /// </summary>
        public Window View { get; set; }

        #endregion



        #region INotifyPropertyChanged Members

        // Create the OnPropertyChanged method to raise the event 
        protected void OnPropertyChanged(string changed)
        {
            // Copying to a local keeps a subscriber that detaches between the null check and the
            // call from causing a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(changed));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region "Commands"

        #region "Dont Open Command"

        public ICommand DontOpenCommand
        {
            get
            {
                // Each read builds a new command; with no can-execute delegate given, it can
                // always execute.
                return new DelegateCommand<object>(DontOpenCommand_Executed);
            }
        }

        private void DontOpenCommand_Executed(object arg)
        {
            if (View != null)
            {
                // ShowDialog returns false to the caller.
                View.DialogResult = false;
                View.Close();
            }
        }
        #endregion

        #region "Leave Open Command"
        public ICommand LeaveOpenCommand
        {
            get
            {
                return new DelegateCommand<object>(LeaveOpenCommand_Executed);
            }
        }

        private void LeaveOpenCommand_Executed(object arg)
        {
            if (View != null)
            {
                // ShowDialog returns true to the caller.
                View.DialogResult = true;
                View.Close();
            }
        }
        #endregion
        #endregion
    }
}
