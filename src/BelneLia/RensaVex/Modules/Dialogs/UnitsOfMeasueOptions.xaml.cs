/*
 * Exposes one HYSYS boolean on the ConfigMgr.100 viewable as two mutually exclusive checked
 * properties, and hosts them in a WPF control. The view model reads and writes the variable
 * through _checkOption. The control builds an empty ODF form with FormBuilder before its XAML is
 * connected. Global.formbuilder must point at that builder during InitializeComponent, and is
 * cleared afterwards. While loaded, the control refreshes the form on each UpdateDisplayEvent.
 * Setting the ViewModel dependency property makes it the DataContext and links it back to the
 * control.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using BelneLia.RensaVex.Infrastructure;
using Microsoft.Practices.Composite.Events;
using Odf2Xaml;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    public class UnitsOfMeasueOptionsViewModel : OptionChildViewModel
    {
        /// <summary>
        /// Single source for both properties: true selects the user temperature option, false the
        /// default one.
        /// </summary>
        private HysysVariable _checkOption;

        public UnitsOfMeasueOptionsViewModel(IUnityContainer container)
          : base(container)
        {
            IHysysViewableCreator hysysViewableCreator = UnityContainer.Resolve<IHysysViewableCreator>();
            var rootViewble = hysysViewableCreator.GetRootViewable();
            var viewable = rootViewble.GetAttachedObject(@"ConfigMgr.100");

            // The viewable's handle tells the variable which HYSYS object "Boolean.193" is read
            // from and written to.
            Handle = viewable.ViewableHandle();
            _checkOption = new HysysBooleanVariable(container, Handle, "Boolean.193");
        }

        /// <summary>
        /// Adds nothing; this view model's only state is the variable built in the constructor.
        /// </summary>
        protected override void CreateOptions()
        {
        }
        /// <summary>
        /// Inverse of the variable: a stored true reads as false, a stored false as true. A value
        /// that is not a bool, such as null, reads as false rather than null.
        /// </summary>
        public bool? StdTempDefaultIsChecked
        {
            get
            {
                var option = _checkOption.Value as Nullable<bool>;
                if (option != null)
                {
                    return !option;
                }

                return false;
            }
            set
            {
                // Only an assignment of true has an effect; false or null is ignored, because
                // unchecking happens when the other property is set. Both change notifications are
                // raised so both bound controls update together.
                if (value != null)
                {
                    if ((bool)value)
                    {
                        _checkOption.Value = false;
                        OnPropertyChanged("StdTempDefaultIsChecked");
                        OnPropertyChanged("StdTempUserIsChecked");
                    }
                }
            }
        }
        /// <summary>
        /// Returns the raw value, so it is null when the variable holds no bool, unlike the default
        /// property, which falls back to false.
        /// </summary>
        public bool? StdTempUserIsChecked
        {
            get
            {
                return _checkOption.Value as Nullable<bool>;
            }
            set
            {
                // Same pattern as the default setter, but it stores true, so checking this option
                // unchecks the other.
                if (value != null)
                {
                    if ((bool)value)
                    {
                        _checkOption.Value = true;
                        OnPropertyChanged("StdTempDefaultIsChecked");
                        OnPropertyChanged("StdTempUserIsChecked");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Interaction logic for UnitsOfMeasueOptions.xaml
    /// </summary>
    [ProgId("RensaVex.UnitsOfMeasueOptions")]
    public partial class UnitsOfMeasueOptions : UserControl
    {
        private IHysysViewable myViewable;
        private FormBuilder builder;

        public UnitsOfMeasueOptions(IUnityContainer container)
        {
            UnityContainer = container;

            var hysysViewableCreator = UnityContainer.Resolve<IHysysViewableCreator>();
            var rootViewble = hysysViewableCreator.GetRootViewable();

            myViewable = rootViewble.GetAttachedObject(@"ConfigMgr.100");

            // Setting up the XAMLization
            // If we've already loaded resources, don't load them again
            if (Global.resourcedictionary == null)
            {
                // The dictionary is stored in Global, so it is created once and shared by every
                // later control of these kinds.
                Global.resourcedictionary = new ResourceDictionary();
                string executablepath = SystemEnvironment.HysysExecutablePath;
                // The path is the HYSYS executable folder plus "\Resources.xaml", prefixed with
                // "file:" to form a file URI.
                Global.resourcedictionary.Source = new Uri(@"file:" + executablepath + @"\" + @"Resources.xaml");
            }
            // Set up the interface back to HYSYS
            HysysInterface hi = new HysysInterface();
            hi.SetInterface(myViewable);

            // This builds a form around a null (empty) ODF view, which is all 
            // we're trying to do here
            System.Xml.XmlDocument nd = new System.Xml.XmlDocument();
            // A minimal document with one empty Child under a View named "Variables"; that Child
            // node becomes the form's root, so the form starts with no fields.
            nd.LoadXml("<Dummy><View name=\"Variables\"><Child/></View></Dummy>");
            System.Xml.XmlNode ndc = nd.SelectSingleNode(@"Dummy/View/Child");
            ViewMgr vmgr = new ViewMgr();
            // The ViewMgr is loaded from the same dummy document with the HYSYS interface before
            // FormBuilder receives it.
            vmgr.Load(nd, "", false, hi);
            builder = new FormBuilder(ndc, vmgr, "Dummy", nd);
            builder.Hysys = hi;

            // Call Build() to build the form
            builder.Build();

            // Attach it to a new grid
            bool x = builder.Attach(new Grid() { Name = "UnitsOfMeasueOptions" });

            // Setting up the back link from the Global static class to the FormBuilder
            // is important -- the controls that are created use the link to keep
            // track of things.
            Global.formbuilder = builder;

            // InitializeComponent will finish connecting to the WPF components that
            // were defined in XAML.
            InitializeComponent();

            // So we can clean out the variable
            Global.formbuilder = null;

            // Subscribing on Loaded and unsubscribing on Unloaded limits refresh events to the
            // time the control is in the visual tree.
            this.Loaded += UnitsOfMeasueOptions_Loaded;
            this.Unloaded += UnitsOfMeasueOptions_Unloaded;
        }

        private void UnitsOfMeasueOptions_Unloaded(object sender, RoutedEventArgs e)
        {
            var eventAggregator = UnityContainer.Resolve<IEventAggregator>();
            eventAggregator.GetEvent<BelneLia.LanroVex.MMControls.CompositeEvents.UpdateDisplayEvent>().
                Unsubscribe(OnUpdateDisplayEvent);
        }

        private void UnitsOfMeasueOptions_Loaded(object sender, RoutedEventArgs e)
        {
            var eventAggregator = UnityContainer.Resolve<IEventAggregator>();
            eventAggregator.GetEvent<BelneLia.LanroVex.MMControls.CompositeEvents.UpdateDisplayEvent>().
                Subscribe(OnUpdateDisplayEvent);
        }

        public static DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(UnitsOfMeasueOptionsViewModel), typeof(UnitsOfMeasueOptions),
            new FrameworkPropertyMetadata(null, OnViewModelPropertyChanged));

        [Dependency]
        public UnitsOfMeasueOptionsViewModel ViewModel
        {
            get { return GetValue(ViewModelProperty) as UnitsOfMeasueOptionsViewModel; }
            set { SetValue(ViewModelProperty, value); }
        }

        [Dependency]
        public IUnityContainer UnityContainer { get; set; }

        /// <summary>
        /// Only a non-null new value is handled. Clearing the property leaves the old DataContext
        /// and the view model's View link in place.
        /// </summary>
        static void OnViewModelPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs args)
        {
            UnitsOfMeasueOptions view = d as UnitsOfMeasueOptions;
            if (args.NewValue != null)
            {
                view.DataContext = args.NewValue;
                (args.NewValue as UnitsOfMeasueOptionsViewModel).View = view;
            }
        }

        /// <summary>
        /// Ignores the event arguments and re-reads every value on the form through the builder.
        /// </summary>
        private void OnUpdateDisplayEvent(BelneLia.LanroVex.MMControls.CompositeEvents.UpdateDisplayEventArgs args)
        {
            builder.UpdateView();
        }

    }
}
