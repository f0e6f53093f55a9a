/*
 * Backs a dialog whose OK command reports a positive result through the event aggregator and then
 * closes the window held in View; the container passed at construction supplies that aggregator.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using BelneLia.LanroVex.MMControls.CompositeEvents;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    public class HomeSimulationOptionsViewModel : DependencyObject, INotifyPropertyChanged
    {
        public HomeSimulationOptionsViewModel(IUnityContainer container)
        {
            UnityContainer = container;
        }
        #region Private Properties

        /// <summary>
        /// Gets the unity container.
        /// </summary>
        /// <value>The unity container.</value>
        IUnityContainer UnityContainer { get; set; }
        #endregion
        
        /// <summary>
        /// Must be set before OK runs, because the command closes this window directly.
        /// </summary>
        public Window View { get; set; }

        #region INotifyPropertyChanged Implementation
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string changed)
        {
            // Copying the handler first keeps a subscriber removed between the null check and the
            // call from causing a null invocation.
            var tmp = PropertyChanged;
            if (tmp != null)
                tmp(this, new PropertyChangedEventArgs(changed));
        }
        #endregion

        #region Commands

        private DelegateCommand<object> _commandOnOK = null;
        /// <summary>
        /// Gets the OK Command
        /// </summary>
        /// <value>The OnOK command.</value>
        public ICommand CommandOnOK
        {
            get
            {
                if (_commandOnOK == null)
                {
                    // Built once with no can-execute check, so OK is always enabled and every
                    // binding shares this instance.
                    _commandOnOK = new DelegateCommand<object>(this.ExecuteCommandOnOK);
                }
                return _commandOnOK;
            }
        }

        /// <summary>
        /// Occurs when OnOk is executed.
        /// </summary>
        /// <param name="arg">The arg.</param>
        private void ExecuteCommandOnOK(object arg)
        {
            // The aggregator is resolved on each run; the event carries DialogResult true and is
            // published before the window closes.
            UnityContainer.Resolve<IEventAggregator>().GetEvent<CloseFormEvent>().Publish(new CloseFormEventArgs { DialogResult = true });
            View.Close();
        }
        
        #endregion

    }
}
