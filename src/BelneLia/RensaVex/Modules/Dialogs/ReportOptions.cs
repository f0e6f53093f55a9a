using BelneLia.RensaVex.Infrastructure;
using BelneLia.LanroVex.MMControls.CompositeEvents;
using Microsoft.Practices.Composite.Events;
using Odf2Xaml;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// ReportOptions interaction logic spec'd by:
    ///
    ///     HyTRS: SS-24075
    ///     HyDS:  SSDS-23741 v3
    /// </summary>
    [System.Runtime.InteropServices.ProgId("HysysShell.ReportOptions")]
    public partial class ReportOptions : UserControl
    {
        /// <summary>
        /// Registered with a change callback so that assigning the view model, including through
        /// Unity injection, also sets the DataContext and back-links the view.
        /// </summary>
        public static DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(ReportOptionsViewModel), typeof(ReportOptions),
            new FrameworkPropertyMetadata(null, OnViewModelPropertyChanged));

        private IHysysViewable myViewable = null;

        // The schema used in this form was written specifically for this form rather then written to use XmlDescriptor in the unmanaged wrapper.
        FormBuilder builder;
        /// <summary>
        /// Builds the Odf2Xaml form before InitializeComponent, so the XAML widgets find
        /// Global.formbuilder set while they are created.
        /// </summary>
        public ReportOptions(IUnityContainer container)
        {
            UnityContainer = container;
            IHysysViewableCreator creator = UnityContainer.Resolve<IHysysViewableCreator>();
            IHysysViewable root = creator.GetRootViewable();
            // Both option pages attach to the same "ConfigMgr.100" object, so edits here and on
            // the resources page reach one configuration.
            myViewable = root.GetAttachedObject("ConfigMgr.100", false);

            // The resource dictionary is shared through Global and loaded only by the first page
            // to open; later pages reuse it.
            if (Global.resourcedictionary == null)
            {
                Global.resourcedictionary = new ResourceDictionary();
                string hysysDir = SystemEnvironment.HysysExecutablePath;
                Global.resourcedictionary.Source = new System.Uri("file:" + hysysDir + "\\" + "Resources.xaml");
            }

            HysysInterface hysys = new HysysInterface();
            hysys.SetInterface(myViewable);

            XmlDocument doc = new XmlDocument();
            // A minimal view document for the FormBuilder; its Child node is the build root
            // selected below, so the path and markup must change together.
            doc.LoadXml("<Dummy><View name=\"Variables\"><Child/></View></Dummy>");

            XmlNode node = doc.SelectSingleNode("Dummy/View/Child");

            /**
             *  Create a new viewmgr to track the several controls in these widgets, rather then using the lists contained in the 
             *  formbuilder, we will use this new ViewMgr to track the controls and provide access to them.
             **/
            ViewMgr viewmgr = new ViewMgr();
            viewmgr.Load(doc, string.Empty, false, hysys);
            builder = new FormBuilder(node, viewmgr, "Dummy", doc);
            builder.Hysys = hysys;
            builder.Build();
            // The Grid name tells this form apart from the resources page, which attaches its own
            // Grid.
            builder.Attach(new Grid() { Name = "ReportOptions" });
            Global.formbuilder = builder;

            // The Loaded Handler needs to be here so the Odf2Xaml framework can receive an OnFeedback event and properly update UI values for the .net framework
            InitializeComponent();

            // clean up the builder object after intialization, this prevents the global builder leaking to other form opens and causing errors (because the views are not correctly separated)
            Global.formbuilder = null;

            // The update subscription is tied to Loaded and Unloaded, not to the constructor, so
            // only a displayed page redraws and an unloaded one is dropped from the aggregator.
            this.Loaded += new RoutedEventHandler(ReportOptions_Loaded);
            this.Unloaded += new RoutedEventHandler(ReportOptions_Unloaded);
        }

        // Required by Odf2Xaml for the Odf Views to work correctly.
        // Fix for PR 644126
        private void ReportOptions_Unloaded(object sender, RoutedEventArgs e)
        {
            IEventAggregator evtAggregator = UnityContainer.Resolve<IEventAggregator>();
            evtAggregator.GetEvent<UpdateDisplayEvent>().Unsubscribe(OnUpdateDisplayEvent);
        }

        private void ReportOptions_Loaded(object sender, RoutedEventArgs e)
        {
            IEventAggregator evtAggregator = UnityContainer.Resolve<IEventAggregator>();
            evtAggregator.GetEvent<UpdateDisplayEvent>().Subscribe(OnUpdateDisplayEvent);
        }
        /// <summary>
        /// Runs on every display update while loaded and rereads the configuration values into the
        /// controls.
        /// </summary>
        private void OnUpdateDisplayEvent(UpdateDisplayEventArgs args)
        {
            builder.UpdateView();
        }
        [Dependency]
        public ReportOptionsViewModel ViewModel
        {
            get { return GetValue(ViewModelProperty) as ReportOptionsViewModel; }
            set { SetValue(ViewModelProperty, value); }
        }
        [Dependency]
        public IUnityContainer UnityContainer
        {
            get;
            set;
        }

        static void OnViewModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            ReportOptions view = (d as ReportOptions);
            // A null view model is ignored, so clearing the property leaves the old DataContext in
            // place.
            if (args.NewValue != null)
            {
                view.DataContext = args.NewValue;
                (args.NewValue as ReportOptionsViewModel).View = view;
            }
        }
    }
}
