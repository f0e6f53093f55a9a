/*
 * Backs a dialog whose OK button reports success and closes it. Construction resolves a viewable
 * creator from the container, looks up the object attached to the root viewable under
 * "ConfigMgr.100" and keeps its handle. The OK command publishes a CloseFormEvent with
 * DialogResult true through the event aggregator, then closes the window held in View.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.LanroVex.MMControls.CompositeEvents;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    public class UserDefinedUnitsSetViewModel : DependencyObject, INotifyPropertyChanged
    {
        public IUnityContainer UnityContainer { get; private set; }

        public Window View { get; set; }

        private long Handle { get; set; }

        public UserDefinedUnitsSetViewModel(IUnityContainer container)
        {
            UnityContainer = container;
            IHysysViewableCreator hysysViewableCreator = container.Resolve<IHysysViewableCreator>();
            IHysysViewable hysysMainView = hysysViewableCreator.GetRootViewable().GetAttachedObject("ConfigMgr.100", false);
            Handle = hysysMainView.ViewableHandle();
        }

        private DelegateCommand<object> _commandOnOK;
        public ICommand CommandOnOK
        {
            get
            {
                // Built on first access and reused for every later get.
                return _commandOnOK ?? (_commandOnOK = new DelegateCommand<object>(new Action<object>(ExecuteCommandOnOK)));
            }
        }

        private void ExecuteCommandOnOK(object arg)
        {
            var closeArgs = new CloseFormEventArgs { DialogResult = true };
            UnityContainer.Resolve<IEventAggregator>().GetEvent<CloseFormEvent>().Publish(closeArgs);
            // View must be assigned before OK is executed; the event is published before the
            // window closes.
            View.Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers, raising does nothing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
