using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using BelneLia.RensaVex.Infrastructure;
using Microsoft.Practices.Composite.Events;
using Odf2Xaml;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// Interaction logic for SimulationDialog.xaml
    /// </summary>
    [ProgId("HysysShell.SimulationDialog")]
    public partial class SimulationDialog : UserControl
    {
        private IHysysViewable myViewable;
        private FormBuilder builder;

        /// <summary>
        /// The container is needed before the Dependency properties are injected, so it is stored
        /// here first and used to resolve the root viewable.
        /// </summary>
        public SimulationDialog(IUnityContainer container)
        {
            UnityContainer = container;

            var hysysViewableCreator = UnityContainer.Resolve<IHysysViewableCreator>();
            var rootViewble = hysysViewableCreator.GetRootViewable();

            // Every page here attaches to the same "ConfigMgr.100" object; the options they show
            // are read from and written to it.
            myViewable = rootViewble.GetAttachedObject(@"ConfigMgr.100");

            // Setting up the XAMLization
            // If we've already loaded resources, don't load them again
            if (Global.resourcedictionary == null)
            {
                Global.resourcedictionary = new ResourceDictionary();
                string executablepath = SystemEnvironment.HysysExecutablePath;
                // The dictionary is shared through Global, so only the first page constructed sets
                // its Source; later pages reuse it whatever their path.
                Global.resourcedictionary.Source = new Uri(@"file:" + executablepath + @"\" + @"Resources.xaml");
            }
            // Set up the interface back to HYSYS
            HysysInterface hi = new HysysInterface();
            hi.SetInterface(myViewable);

            // This builds a form around a null (empty) ODF view, which is all 
            // we're trying to do here
            System.Xml.XmlDocument nd = new System.Xml.XmlDocument();
            // A view with one empty child gives FormBuilder a node to build around, so no ODF
            // controls are generated and the XAML supplies the real content.
            nd.LoadXml("<Dummy><View name=\"Variables\"><Child/></View></Dummy>");
            System.Xml.XmlNode ndc = nd.SelectSingleNode(@"Dummy/View/Child");
            ViewMgr vmgr = new ViewMgr();
            vmgr.Load(nd, "", false, hi);
            builder = new FormBuilder(ndc, vmgr, "Dummy", nd);
            builder.Hysys = hi;

            // Call Build() to build the form
            builder.Build();

            // Attach it to a new grid
            bool x = builder.Attach(new Grid() { Name = "SimulationDialog" });

            // Setting up the back link from the Global static class to the FormBuilder
            // is important -- the controls that are created use the link to keep
            // track of things.
            Global.formbuilder = builder;

            // InitializeComponent will finish connecting to the WPF components that
            // were defined in XAML.
            InitializeComponent();

            // So we can clean out the variable
            Global.formbuilder = null;

            // Subscribing on Loaded and unsubscribing on Unloaded ties the display-update
            // subscription to the time the page is on screen, so the page can be shown again and
            // resubscribe.
            this.Loaded += new RoutedEventHandler(SimulationDialog_Loaded);
            this.Unloaded += new RoutedEventHandler(SimulationDialog_Unloaded);
        }

        private void SimulationDialog_Loaded(object sender, RoutedEventArgs e)
        {
            var eventAggregator = UnityContainer.Resolve<IEventAggregator>();
            eventAggregator.GetEvent<BelneLia.LanroVex.MMControls.CompositeEvents.UpdateDisplayEvent>().
                Subscribe(OnUpdateDisplayEvent);
        }

        private void SimulationDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            var eventAggregator = UnityContainer.Resolve<IEventAggregator>();
            eventAggregator.GetEvent<BelneLia.LanroVex.MMControls.CompositeEvents.UpdateDisplayEvent>().
                Unsubscribe(OnUpdateDisplayEvent);
        }

        /// <summary>
        /// Runs on each simulator display update while the page is loaded, refreshing the form's
        /// variables from the configuration object.
        /// </summary>
        private void OnUpdateDisplayEvent(BelneLia.LanroVex.MMControls.CompositeEvents.UpdateDisplayEventArgs args)
        {
            builder.UpdateView();
        }

        /// <summary>
        /// Unity fills this through the Dependency attribute after construction, which raises the
        /// change callback below.
        /// </summary>
        public static DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(SimulationDialogViewModel), typeof(SimulationDialog),
            new FrameworkPropertyMetadata(null, OnViewModelPropertyChanged));

        [Dependency]
        public SimulationDialogViewModel ViewModel
        {
            get { return GetValue(ViewModelProperty) as SimulationDialogViewModel; }
            set { SetValue(ViewModelProperty, value); }
        }

        [Dependency]
        public IUnityContainer UnityContainer { get; set; }

        /// <summary>
        /// Setting the view model makes it the DataContext for XAML bindings and gives it a back
        /// reference to this view; a null value leaves both unchanged.
        /// </summary>
        static void OnViewModelPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs args)
        {
            SimulationDialog view = d as SimulationDialog;
            if (args.NewValue != null)
            {
                view.DataContext = args.NewValue;
                (args.NewValue as SimulationDialogViewModel).View = view;
            }
        }
    }
}
