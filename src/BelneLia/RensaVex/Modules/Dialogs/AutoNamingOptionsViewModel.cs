/*
 * Backs an auto-naming options dialog that holds no settings of its own. The constructor resolves
 * the root viewable, takes its "ConfigMgr.100" attachment and stores that handle in Handle. The
 * lazily created OK command publishes CloseFormEvent with DialogResult true and then closes View.
 * UnityContainer and Handle are public here, though only the constructor sets Handle.
 */
using BelneLia.RensaVex.Infrastructure;
using BelneLia.LanroVex.MMControls.CompositeEvents;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace BelneLia.RensaVex.Modules.Dialogs
{
	public class AutoNamingOptionsViewModel : DependencyObject, INotifyPropertyChanged
	{
		private DelegateCommand<object> _commandOnOK = null;

		public AutoNamingOptionsViewModel(IUnityContainer container)
		{
			UnityContainer = container;
			IHysysViewable rootObj = UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable();
			IHysysViewable rootConfigMgr = rootObj.GetAttachedObject("ConfigMgr.100", false);
			Handle = rootConfigMgr.ViewableHandle();
		}
		public IUnityContainer UnityContainer { get; set; }

		public Window View { get; set; }

		public long Handle { get; private set; }

		public ICommand CommandOnOK
		{
			get
			{
				if (_commandOnOK == null)
				{
					_commandOnOK = new DelegateCommand<object>(ExecuteCommandOnOK);
				}
				return _commandOnOK;
			}
		}

		/// <summary>
		/// View must be set before the command runs, since it is closed without a null check after
		/// the event is published.
		/// </summary>
		private void ExecuteCommandOnOK(object arg)
		{
			//publish an event that the view needs to close
			UnityContainer.Resolve<IEventAggregator>().GetEvent<CloseFormEvent>().Publish(new CloseFormEventArgs { DialogResult = true });

			View.Close();
		}
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

	}
}
