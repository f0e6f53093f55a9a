/*
 * Exposes a dialog's assay option settings as lazily created Hysys variable objects for binding.
 * The constructor resolves the root viewable from the Unity container, takes the object attached
 * as "ConfigMgr.100" and stores its handle. On first read, each property getter passes that
 * handle, the container and its own key string to a new variable object, and returns the cached
 * instance after that. Six selectors use a mapped-enum variable with an integer Map list.
 * ConversionMethod and the five ApplyTo settings use integer variables, and the two Extrapolate
 * flags are boolean. The OK command publishes a close event and then closes View.
 */
using BelneLia.RensaVex.Infrastructure;
using BelneLia.LanroVex.MMControls.CompositeEvents;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace BelneLia.RensaVex.Modules.Dialogs
{
	public class AssayOptionsViewModel : DependencyObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Each variable field stays null until its property is first read; the getter then creates
		/// and keeps it, so repeated reads return the same object.
		/// </summary>
		private DelegateCommand<object> _commandOnOK = null;
		private HysysMappedEnumVariable _interconversionMethod = null;
		private HysysBooleanVariable _interconversionExtrapolate = null;
		private HysysIntegerVariable _conversionMethod = null;
		private HysysBooleanVariable _conversionExtrapolate= null;
		private HysysMappedEnumVariable _distillationMethod = null;
		private HysysIntegerVariable _distillationApplyTo = null;
		private HysysMappedEnumVariable _molecularWeight = null;
		private HysysIntegerVariable _molecularWeightApplyTo = null;
		private HysysMappedEnumVariable _densityMethod = null;
		private HysysIntegerVariable _densityApplyTo = null;
		private HysysMappedEnumVariable _viscosity1Method = null;
		private HysysIntegerVariable _viscosity1ApplyTo = null;
		private HysysMappedEnumVariable _viscosity2Method = null;
		private HysysIntegerVariable _viscosity2ApplyTo = null;

		/// <summary>
		/// The handle must exist before any property is read, because every getter passes Handle to
		/// its variable's constructor. The false argument is passed unchanged to GetAttachedObject.
		/// </summary>
		public AssayOptionsViewModel(IUnityContainer container)
		{
			UnityContainer = container;
			IHysysViewable rootObj = UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable();
			IHysysViewable rootConfigMgr = rootObj.GetAttachedObject("ConfigMgr.100", false);
			// This is the only place in this class that sets Handle, so every variable created
			// later is bound to this one ConfigMgr object.
			this.Handle = rootConfigMgr.ViewableHandle();
		}

		private IUnityContainer UnityContainer { get; set; }

		public Window View { get; set; }

		protected long Handle { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string changed)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(changed));
			}
		}

		/// <summary>
		/// Created on first read and cached, so repeated bindings share one command instance.
		/// </summary>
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
		/// The close event, carrying DialogResult true, is published before View.Close runs. View
		/// must be assigned by whoever shows the dialog, since it is dereferenced here without a
		/// null check.
		/// </summary>
		private void ExecuteCommandOnOK(object arg)
		{
			//publish an event that the view needs to close
			UnityContainer.Resolve<IEventAggregator>().GetEvent<CloseFormEvent>().Publish(new CloseFormEventArgs { DialogResult = true });

			View.Close();
		}

		public HysysVariable InterconversionMethod
		{
			get
			{
				if (_interconversionMethod == null)
				{
					_interconversionMethod = new HysysMappedEnumVariable(UnityContainer, Handle, "Enum.107.8");
					// Map is set once, right after construction and before the variable is
					// returned. This list has seven entries and skips 2, while the other mapped
					// variables in this class use 1, 2, 3.
					_interconversionMethod.Map = new List<int> { 0, 1, 3, 4, 5, 6, 7 };
				}
				return _interconversionMethod;
			}
		}

		public HysysVariable InterconversionExtrapolate
		{
			get
			{
				if (_interconversionExtrapolate == null)
				{
					_interconversionExtrapolate = new HysysBooleanVariable(UnityContainer, Handle, "Boolean.167");
				}
				return _interconversionExtrapolate;
			}
		}

		public HysysVariable ConversionMethod
		{
			get
			{
				if (_conversionMethod == null)
				{
					// Unlike the other selectors, this one is a plain integer variable with no Map
					// list.
					_conversionMethod = new HysysIntegerVariable(UnityContainer, Handle, "Enum.107.7");
				}
				return _conversionMethod;
			}
		}

		public HysysVariable ConversionExtrapolate
		{
			get
			{
				if (_conversionExtrapolate == null)
				{
					_conversionExtrapolate = new HysysBooleanVariable(UnityContainer, Handle, "Boolean.168");
				}
				return _conversionExtrapolate;
			}
		}

		public HysysVariable DistillationMethod
		{
			get
			{
				if (_distillationMethod == null)
				{
					_distillationMethod = new HysysMappedEnumVariable(UnityContainer, Handle, "Enum.107.9");
					_distillationMethod.Map = new List<int> { 1, 2, 3 };
				}
				return _distillationMethod;
			}
		}

		public HysysVariable DistillationApplyTo
		{
			get
			{
				if (_distillationApplyTo== null)
				{
					// Each ApplyTo setting is an integer variable on the same Handle as its paired
					// selector, with its own key string.
					_distillationApplyTo = new HysysIntegerVariable(UnityContainer, Handle, "Enum.107.15");
				}
				return _distillationApplyTo;
			}
		}

		public HysysVariable MolecularWeight
		{
			get
			{
				if (_molecularWeight == null)
				{
					_molecularWeight = new HysysMappedEnumVariable(UnityContainer, Handle, "Enum.107.11");
					_molecularWeight.Map = new List<int> { 1, 2, 3 };
				}
				return _molecularWeight;
			}
		}

		public HysysVariable MolecularWeightApplyTo
		{
			get
			{
				if (_molecularWeightApplyTo == null)
				{
					_molecularWeightApplyTo= new HysysIntegerVariable(UnityContainer, Handle, "Enum.107.17");
				}
				return _molecularWeightApplyTo;
			}
		}

		public HysysVariable DensityMethod
		{
			get
			{
				if (_densityMethod == null)
				{
					_densityMethod = new HysysMappedEnumVariable(UnityContainer, Handle, "Enum.107.12");
					_densityMethod.Map = new List<int> { 1, 2, 3 };
				}
				return _densityMethod;
			}
		}

		public HysysVariable DensityApplyTo
		{
			get
			{
				if (_densityApplyTo == null)
				{
					_densityApplyTo = new HysysIntegerVariable(UnityContainer, Handle, "Enum.107.18");
				}
				return _densityApplyTo;
			}
		}

		public HysysVariable Viscosity1Method
		{
			get
			{
				if (_viscosity1Method == null)
				{
					_viscosity1Method = new HysysMappedEnumVariable(UnityContainer, Handle, "Enum.107.13");
					_viscosity1Method.Map = new List<int> { 1, 2, 3 };
				}
				return _viscosity1Method;
			}
		}

		public HysysVariable Viscosity1ApplyTo
		{
			get
			{
				if (_viscosity1ApplyTo == null)
				{
					_viscosity1ApplyTo = new HysysIntegerVariable(UnityContainer, Handle, "Enum.107.19");
				}
				return _viscosity1ApplyTo;
			}
		}

		public HysysVariable Viscosity2Method
		{
			get
			{
				if (_viscosity2Method == null)
				{
					_viscosity2Method = new HysysMappedEnumVariable(UnityContainer, Handle, "Enum.107.14");
					_viscosity2Method.Map = new List<int> { 1, 2, 3 };
				}
				return _viscosity2Method;
			}
		}

		public HysysVariable Viscosity2ApplyTo
		{
			get
			{
				if (_viscosity2ApplyTo == null)
				{
					// Last of the lazily created settings; a new setting follows the same pattern
					// of a null field, a creating getter and a key string.
					_viscosity2ApplyTo = new HysysIntegerVariable(UnityContainer, Handle, "Enum.107.20");
				}
				return _viscosity2ApplyTo;
			}
		}
	}
}
