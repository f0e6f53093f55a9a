/*
 * Builds a WPF window whose controls are generated at construction from a minimal placeholder view
 * definition, bound to the object the root viewable has attached under "ConfigMgr.100". The
 * constructor loads the shared resource dictionary on first use and wraps the viewable in a
 * HysysInterface. It feeds the XML to a ViewMgr and a FormBuilder, then builds and attaches the
 * form. The builder sits in Global.formbuilder only while InitializeComponent runs. While the
 * window is loaded it refreshes the builder on every UpdateDisplayEvent, and assigning ViewModel
 * makes that model the DataContext and links it back to this view.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using BelneLia.RensaVex.Infrastructure;
using Odf2Xaml;
using System.Runtime.InteropServices;
using BelneLia.LanroVex.MMControls.CompositeEvents;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    [ProgId("RensaVex.PFDFlybyOptions")]
    public partial class PFDFlybyOptions : Window
    {
        /// <summary>
        /// Object the generated form reads and writes, reached through the HysysInterface built in
        /// the constructor.
        /// </summary>
        private IHysysViewable myViewable;
        private FormBuilder builder = null;

        /// <summary>
        /// The change callback runs on every assignment, including one made by container injection,
        /// so the DataContext and the back-link are set however the view model arrives.
        /// </summary>
        public static DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(PFDFlybyOptionsViewModel), typeof(PFDFlybyOptions), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnViewModelPropertyChanged)));

        public PFDFlybyOptions(IUnityContainer container)
        {
            // The property is set here explicitly, so the container can be resolved inside the
            // constructor before any property injection happens.
            this.UnityContainer = container;
            IHysysViewable root = container.Resolve<IHysysViewableCreator>().GetRootViewable();
            myViewable = root.GetAttachedObject("ConfigMgr.100", false);

            // The dictionary is created once and shared through Global, so later windows skip the
            // load; its Source is the executable path plus "\Resources.xaml", so a path P gives
            // "file:P\Resources.xaml".
            if (Global.resourcedictionary == null)
            {
                Global.resourcedictionary = new ResourceDictionary();
                String str = SystemEnvironment.HysysExecutablePath;
                Global.resourcedictionary.Source = new Uri("file:" + str + "\\Resources.xaml");
            }
            HysysInterface hys = new HysysInterface();
            hys.SetInterface(myViewable);

            //parse and load the field display odf
            System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
            xmldoc.LoadXml("<Dummy><View name=\"Variables\"><Child/></View></Dummy>");
            // The XPath picks the single empty Child element, which becomes the root node the
            // FormBuilder builds from.
            System.Xml.XmlNode node = xmldoc.SelectSingleNode("Dummy/View/Child");
            ViewMgr viewMgr = new ViewMgr();
            viewMgr.Load(xmldoc, "", false, hys);


            builder = new FormBuilder(node, viewMgr, "Dummy", xmldoc);
            builder.Hysys = hys;
            builder.Build();
            builder.Attach(new Grid() { Name = "PFDFlybyOptions" });

            // Anything that reads Global.formbuilder while the XAML is initialised gets this
            // builder; resetting it to null afterwards stops a later window from picking up this
            // one.
            Global.formbuilder = builder;
            InitializeComponent();
            Global.formbuilder = null;

            // Subscription is tied to Loaded and Unloaded rather than the constructor, so updates
            // reach the form only while it is in the visual tree.
            this.Loaded += new RoutedEventHandler(PFDFlybyOptions_Loaded);
            this.Unloaded += new RoutedEventHandler(PFDFlybyOptions_Unloaded);
        }

        void PFDFlybyOptions_Unloaded(object sender, RoutedEventArgs e)
        {
            var container = UnityContainer;
            // The same method group is passed as to Subscribe, which lets the aggregator find and
            // remove this handler.
            container.Resolve<Microsoft.Practices.Composite.Events.IEventAggregator>().GetEvent<UpdateDisplayEvent>().Unsubscribe(OnUpdateDisplayEvent);
        }

        void PFDFlybyOptions_Loaded(object sender, RoutedEventArgs e)
        {
            var container = UnityContainer;
            container.Resolve<Microsoft.Practices.Composite.Events.IEventAggregator>().GetEvent<UpdateDisplayEvent>().Subscribe(OnUpdateDisplayEvent);
        }

        private void OnUpdateDisplayEvent(UpdateDisplayEventArgs args)
        {
            // The arguments are ignored; every event triggers a full view update.
            builder.UpdateView();
        }

        [Dependency]
        public PFDFlybyOptionsViewModel ViewModel
        {
            get { return GetValue(ViewModelProperty) as PFDFlybyOptionsViewModel; }
            set { SetValue(ViewModelProperty, value); }
        }

        [Dependency]
        public IUnityContainer UnityContainer { get; set; }

        private static void OnViewModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            PFDFlybyOptions view = d as PFDFlybyOptions;
            // A null value leaves DataContext and the previous view model's View unchanged.
            if (args.NewValue != null)
            {
                view.DataContext = args.NewValue;
                (args.NewValue as PFDFlybyOptionsViewModel).View = view;
            }
        }
    }
}
