/*
 * Exposes one boolean setting of a configuration object found under the root viewable as two
 * mutually exclusive check states, along with an OK command and a reset command. The constructor
 * looks up the object's handle, and both the stored variable and the lazily built reset command
 * work through that handle. The two check properties read and write the same variable, so a change
 * to either one raises change notifications for both.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.LanroVex.MMControls.CompositeEvents;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    public class PFDFlybyOptionsViewModel : DependencyObject, INotifyPropertyChanged
    {
        public PFDFlybyOptionsViewModel(IUnityContainer container)
        {
            UnityContainer = container;
            // Handle is set only here. _checkOption and the reset command both depend on it.
            var viewable = container.Resolve<IHysysViewableCreator>().GetRootViewable().GetAttachedObject("ConfigMgr.100", false);
            Handle = viewable.ViewableHandle();
            _checkOption = new HysysBooleanVariable(container, Handle, "Boolean.163");
        }

        public IUnityContainer UnityContainer { get; set; }
        public Window View { get; set; }
        public long Handle { get; private set; }
        private DelegateCommand<object> _commandOnOK;

        public ICommand CommandOnOK
        {
            get
            {
                // The command is built on first access and then reused, so every reader gets the
                // same instance.
                if (_commandOnOK == null)
                {
                    _commandOnOK = new DelegateCommand<object>(ExecuteCommandOnOK);
                }

                return _commandOnOK;
            }
        }

        private void ExecuteCommandOnOK(object arg)
        {
            // The close event is published with DialogResult true before the window closes. The
            // caller must assign View before OK runs, or Close is called on null.
            UnityContainer.Resolve<IEventAggregator>().GetEvent<CloseFormEvent>().Publish(new CloseFormEventArgs { DialogResult = true });
            View.Close();
        }

        private HysysVariable _checkOption;
        private HysysMessageCommand _resetMessage;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public bool? SteadyStateIsChecked
        {
            get
            {
                // Returns null when the stored value is not a bool.
                return _checkOption.Value as bool?;
            }

            set
            {
                // Only true is written; false is ignored. Checking one property therefore clears
                // the other, the way a radio pair works.
                if (value.HasValue && value == true)
                {
                    _checkOption.Value = true;
                    OnPropertyChanged("SteadyStateIsChecked");
                    OnPropertyChanged("DyanmicIsChecked");
                }
            }
        }

        public bool? DyanmicIsChecked
        {
            get
            {
                // This is the inverse of SteadyStateIsChecked: a stored true gives false here.
                // When the value is not a bool, this returns false while the steady-state getter
                // returns null.
                bool? isChecked = _checkOption.Value as bool?;
                if (isChecked.HasValue)
                    return !isChecked.Value;

                return false;
            }

            set
            {
                if (value.HasValue && value == true)
                {
                    _checkOption.Value = false;
                    OnPropertyChanged("SteadyStateIsChecked");
                    OnPropertyChanged("DyanmicIsChecked");
                }
            }
        }

        public ICommand CommandReset
        {
            get
            {
                // The reset command is created on first access because it needs UnityContainer and
                // Handle.
                if (_resetMessage == null)
                {
                    _resetMessage = new HysysMessageCommand(UnityContainer, Handle, "", "SetDefaultToolTip", "");
                }

                return _resetMessage;
            }
        }

    }
}
