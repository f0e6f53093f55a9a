/*
 * Exposes column configuration settings as variables bound to the "ConfigMgr.100" object attached
 * to the root viewable, and hosts them in a view whose form is generated by an Odf2Xaml form
 * builder. The view model gets its handle in its constructor, and CreateOptions pairs each
 * variable with a property setter that raises change notification and with the shared _values
 * collection. Mapped enum variables over the same selection keys are built lazily on first read.
 * The OneBased converter shifts integers between zero- and one-based numbering for bindings. The
 * view builds its form against the same attached object, publishes the builder globally only while
 * InitializeComponent runs, and refreshes it on display-update events while loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using BelneLia.RensaVex.Infrastructure;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    public class ColumnOptionsViewModel : OptionChildViewModel
    {
        /// <summary>
        /// Resolves the attached configuration object through the container and keeps its handle;
        /// every variable created below reads and writes through this handle.
        /// </summary>
        public ColumnOptionsViewModel(IUnityContainer container) : base(container)
        {
            Handle = UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable().GetAttachedObject("ConfigMgr.100").ViewableHandle();
        }

        /// <summary>
        /// Creates each setting through its private setter so bindings get a PropertyChanged
        /// notification, then adds it to _values in this fixed order; integer selections and
        /// booleans use the variable type that matches the stored value.
        /// </summary>
        protected override void CreateOptions()
        {
            ColumnUseInputExperts = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(UseWizards)");
            _values.Add(ColumnUseInputExperts);

            ExpandTraySections = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(ExpandTraySections)");
            _values.Add(ExpandTraySections);

            NewColumnSplitAllFeedStreams = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(SplitColumnFeeds)");
            _values.Add(NewColumnSplitAllFeedStreams);

            SelectedTrayType = new HysysIntegerVariable(UnityContainer, Handle, "Selection.110");
            _values.Add(SelectedTrayType);

            SelectedCorrelationType = new HysysIntegerVariable(UnityContainer, Handle, "Selection.111");
            _values.Add(SelectedCorrelationType);

            FloodingMethodValue = new HysysIntegerVariable(UnityContainer, Handle, "Selection.113");
            _values.Add(FloodingMethodValue);

            OrificeTypeValue = new HysysIntegerVariable(UnityContainer, Handle, "Selection.114");
            _values.Add(OrificeTypeValue);

            DesignManualValue = new HysysIntegerVariable(UnityContainer, Handle, "Selection.115");
            _values.Add(DesignManualValue);

            LoadEOServer = new HysysBooleanVariable(UnityContainer, Handle, "Boolean.515");
            _values.Add(LoadEOServer);

            DisplayDecorationOnPFD = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(DisplayDecorationOnPFD)");
            _values.Add(DisplayDecorationOnPFD);
        }

        private HysysVariable _columnUseInputExperts;
        public HysysVariable ColumnUseInputExperts
        {
            get
            {
                return _columnUseInputExperts;
            }
            private set
            {
                _columnUseInputExperts = value;
                OnPropertyChanged("ColumnUseInputExperts");
            }
        }
        
        private HysysVariable _loadEOServer;
        public HysysVariable LoadEOServer
        {
            get
            {
                return _loadEOServer;
            }
            private set
            {
                _loadEOServer = value;
                OnPropertyChanged("LoadEOServer");
            }
        }

        private HysysVariable _expandTraySections;
        public HysysVariable ExpandTraySections
        {
            get
            {
                return _expandTraySections;
            }
            private set
            {
                _expandTraySections = value;
                OnPropertyChanged("ExpandTraySections");
            }
        }

        private HysysVariable _newColumnSplitAllFeedStreams;
        public HysysVariable NewColumnSplitAllFeedStreams
        {
            get
            {
                return _newColumnSplitAllFeedStreams;
            }
            private set
            {
                _newColumnSplitAllFeedStreams = value;
                OnPropertyChanged("NewColumnSplitAllFeedStreams");
            }
        }

        private HysysVariable _selectedTrayType;
        public HysysVariable SelectedTrayType
        {
            get
            {
                return _selectedTrayType;
            }
            private set
            {
                _selectedTrayType = value;
                OnPropertyChanged("SelectedTrayType");
            }
        }

        /// <summary>
        /// Built on first read against "Selection.110", the same key as SelectedTrayType, but as a
        /// separate instance that raises no PropertyChanged when created.
        /// </summary>
        private HysysIntegerVariable _selectedOptions;
        public HysysVariable SelectedTrayTypeOptions
        {
            get
            {
                if(_selectedOptions == null)
                {
                    _selectedOptions = new HysysIntegerVariable(UnityContainer, Handle, "Selection.110");
                }
                return _selectedOptions;
            }
        }

        private HysysVariable _selectedCorrelationType;
        public HysysVariable SelectedCorrelationType
        {
            get
            {
                return _selectedCorrelationType;
            }
            private set
            {
                _selectedCorrelationType = value;
                OnPropertyChanged("SelectedCorrelationType");
            }
        }

        /// <summary>
        /// Created once on first read with a four-entry map; the PropertyChanged handler is
        /// attached inside the null check, so it is subscribed only once per view model.
        /// </summary>
        private HysysMappedEnumVariable _correlationType;
        public HysysVariable CorrelationType
        {
            get
            {
                if (_correlationType == null)
                {
                    _correlationType = new HysysMappedEnumVariable(UnityContainer, Handle, "Selection.111")
                    {
                        Map = new System.Collections.Generic.List<int>() { 1, 2, 3, 4 },
                    };
                    _correlationType.PropertyChanged += _correlationType_PropertyChanged;
                }
                return _correlationType;
            }
        }

        private void _correlationType_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }
        
        /// <summary>
        /// Lazily created mapped enum over "Selection.113" with three map entries; later reads
        /// return the same instance.
        /// </summary>
        private HysysMappedEnumVariable _floodingMethod;
        public HysysVariable FloodingMethod
        {
            get
            {
                if(_floodingMethod == null)
                {
                    _floodingMethod = new HysysMappedEnumVariable(UnityContainer, Handle, "Selection.113") 
                    { 
                        Map = new System.Collections.Generic.List<int>() { 1, 2, 3 },
                    };
                }
                return _floodingMethod;
            }
        }

        /// <summary>
        /// Lazily created mapped enum over "Selection.114" with two map entries; later reads return
        /// the same instance.
        /// </summary>
        private HysysMappedEnumVariable _orificeType;
        public HysysVariable OrificeType
        {
            get
            {
                if(_orificeType == null)
                {
                    _orificeType = new HysysMappedEnumVariable(UnityContainer, Handle, "Selection.114") 
                    { 
                        Map = new System.Collections.Generic.List<int>() { 1, 2 },
                    };
                }
                return _orificeType;
            }
        }

        /// <summary>
        /// Lazily created mapped enum over "Selection.115" with three map entries; later reads
        /// return the same instance.
        /// </summary>
        private HysysMappedEnumVariable _designManual;
        public HysysVariable DesignManual
        {
            get
            {
                if(_designManual == null)
                {
                    _designManual = new HysysMappedEnumVariable(UnityContainer, Handle, "Selection.115") 
                    { 
                        Map = new System.Collections.Generic.List<int>() { 1, 2, 3 },
                    };
                }
                return _designManual;
            }
        }

        private HysysVariable _floodingMethodValue;
        public HysysVariable FloodingMethodValue
        {
            get
            {
                return _floodingMethodValue;
            }
            private set
            {
                _floodingMethodValue = value;
                OnPropertyChanged("FloodingMethodValue");
            }
        }

        private HysysVariable _orificeTypeValue;
        public HysysVariable OrificeTypeValue
        {
            get
            {
                return _orificeTypeValue;
            }
            private set
            {
                _orificeTypeValue = value;
                OnPropertyChanged("OrificeTypeValue");
            }
        }

        private HysysVariable _designManualValue;
        public HysysVariable DesignManualValue
        {
            get
            {
                return _designManualValue;
            }
            private set
            {
                _designManualValue = value;
                OnPropertyChanged("DesignManualValue");
            }
        }

        private HysysVariable _DisplayDecorationOnPFD;
        public HysysVariable DisplayDecorationOnPFD
        {
            get
            {
                return _DisplayDecorationOnPFD;
            }
            private set
            {
                _DisplayDecorationOnPFD = value;
                OnPropertyChanged("DisplayDecorationOnPFD");
            }
        }
    }

    /// <summary>
    /// Converts between one-based stored numbers and zero-based indices: Convert turns a boxed 3
    /// into 2, ConvertBack turns 2 back into 3. Only values whose runtime type is exactly int are
    /// shifted; null, strings and other numeric types such as long pass through unchanged.
    /// </summary>
    public class OneBased : System.Windows.Data.IValueConverter
    {
        public object Convert(Object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value != null && value.GetType() == typeof(int))
            {
                return (int)value - 1;
            }
            return value;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value.GetType() == typeof(int))
            {
                return (int)value + 1;
            }
            return value;
        }
    }

    /// <summary>
    /// Interaction logic for ColumnOptions.xaml
    /// </summary>
    [System.Runtime.InteropServices.ProgId("HysysShell.ColumnOptions")]
    public partial class ColumnOptions : UserControl
    {
        /// <summary>
        /// Registering a change callback means any assignment of ViewModel, whether by injection or
        /// by code, runs OnViewModelPropertyChanged to wire the data context.
        /// </summary>
        public static DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(ColumnOptionsViewModel), typeof(ColumnOptions), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnViewModelPropertyChanged)));

        /// <summary>
        /// Marked for container injection; the setter goes through SetValue so the dependency
        /// property callback fires.
        /// </summary>
        [Dependency]
        public ColumnOptionsViewModel ViewModel
        {
            get { return GetValue(ViewModelProperty) as ColumnOptionsViewModel; }
            set { SetValue(ViewModelProperty, value); }
        }

        [Dependency]
        public IUnityContainer UnityContainer { get; set; }

        private IHysysViewable myViewable;
        private Odf2Xaml.FormBuilder builder;

        /// <summary>
        /// Builds an Odf2Xaml form against the "ConfigMgr.100" attached object before
        /// InitializeComponent, so the builder is ready when the XAML is loaded.
        /// </summary>
        public ColumnOptions(IUnityContainer container)
        {
            this.UnityContainer = container;
            this.myViewable = UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable().GetAttachedObject("ConfigMgr.100");
            // The resource dictionary is global and created only when still null, so the first
            // view loads Resources.xaml from the executable path and later instances reuse it.
            if (Odf2Xaml.Global.resourcedictionary == null)
            {
                Odf2Xaml.Global.resourcedictionary = new ResourceDictionary();
                string exePath = SystemEnvironment.HysysExecutablePath;
                Odf2Xaml.Global.resourcedictionary.Source = new Uri("file:" + exePath + "\\Resources.xaml");
            }
            Odf2Xaml.HysysInterface hysys = new Odf2Xaml.HysysInterface();
            hysys.SetInterface(myViewable);
            // A minimal document with a single Variables view and an empty Child node serves as
            // the form definition; the Child node becomes the builder's anchor.
            XmlDocument xmlMaster = new XmlDocument();
            xmlMaster.LoadXml("<Dummy><View name=\"Variables\"><Child/></View></Dummy>");
            XmlNode child = xmlMaster.SelectSingleNode("Dummy/View/Child");
            Odf2Xaml.ViewMgr vm1 = new Odf2Xaml.ViewMgr();
            vm1.Load(xmlMaster,"",false,hysys);
            builder = new Odf2Xaml.FormBuilder(child,vm1,"Dummy",xmlMaster);
            builder.Hysys = hysys;
            builder.Build();
            // The built form is attached to a fresh Grid named "ColumnOptions".
            builder.Attach(new Grid() { Name = "ColumnOptions" });
            
            // The global builder is set only for the duration of InitializeComponent and cleared
            // right after, so only components created during this call see this instance.
            Odf2Xaml.Global.formbuilder = builder;
            InitializeComponent();
            Odf2Xaml.Global.formbuilder = null;
            // Loaded and Unloaded subscribe and unsubscribe the update handler, so the form is
            // refreshed only while the control is in the visual tree.
            Loaded += ColumnOptions_Loaded;
            Unloaded += ColumnOptions_Unloaded;
        }

        /// <summary>
        /// Removes the display-update subscription added in ColumnOptions_Loaded so the aggregator
        /// stops calling into this unloaded view.
        /// </summary>
        private void ColumnOptions_Unloaded(object sender, RoutedEventArgs e)
        {
            UnityContainer.Resolve<Microsoft.Practices.Composite.Events.IEventAggregator>().GetEvent<BelneLia.LanroVex.MMControls.CompositeEvents.UpdateDisplayEvent>().Unsubscribe(OnUpdateDisplayEvent);
        }

        private void ColumnOptions_Loaded(object sender, RoutedEventArgs e)
        {
            UnityContainer.Resolve<Microsoft.Practices.Composite.Events.IEventAggregator>().GetEvent<BelneLia.LanroVex.MMControls.CompositeEvents.UpdateDisplayEvent>().Subscribe(OnUpdateDisplayEvent);
            
        }

        /// <summary>
        /// Each display-update event makes the builder refresh its controls; the event arguments
        /// are not used.
        /// </summary>
        private void OnUpdateDisplayEvent(BelneLia.LanroVex.MMControls.CompositeEvents.UpdateDisplayEventArgs args)
        {
            builder.UpdateView();
        }

        /// <summary>
        /// For a non-null new value, sets it as DataContext and gives the view model a back
        /// reference to this view; assigning null leaves the previous DataContext in place.
        /// </summary>
        private static void OnViewModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            ColumnOptions view = d as ColumnOptions;
            if (args.NewValue != null)
            {
                view.DataContext = args.NewValue;
                (args.NewValue as ColumnOptionsViewModel).View = view;
            }
        }
    }
}
