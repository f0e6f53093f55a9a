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
    /// ResourcesOptions interaction logic spec'd by:
    ///
    ///     HyTRS: SS-24090
    ///     HyDS:  SSDS-23756
    /// </summary>
    public class ResourcesOptionsViewModel : OptionChildViewModel
    {
        /// <summary>
        /// Resolves the same "ConfigMgr.100" object as the views and keeps only its handle for the
        /// base option view model.
        /// </summary>
        public ResourcesOptionsViewModel(IUnityContainer container)
            : base(container)
        {
            IHysysViewableCreator creator = UnityContainer.Resolve<IHysysViewableCreator>();
            IHysysViewable root = creator.GetRootViewable();
            IHysysViewable myViewable = root.GetAttachedObject("ConfigMgr.100", false);

            Handle = myViewable.ViewableHandle();
        }
    }

    [System.Runtime.InteropServices.ProgId("HysysShell.ResourcesOptions")]
    public partial class ResourcesOptions : UserControl
    {
        public static DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(ResourcesOptionsViewModel), typeof(ResourcesOptions),
            new FrameworkPropertyMetadata(null, OnViewModelPropertyChanged));

        private IHysysViewable myViewable = null;

        FormBuilder builder;
        /// <summary>
        /// Follows the same build order as ReportOptions: create the form, publish it through
        /// Global.formbuilder for InitializeComponent, then clear it.
        /// </summary>
        public ResourcesOptions(IUnityContainer container)
        {
            UnityContainer = container;
            IHysysViewableCreator creator = UnityContainer.Resolve<IHysysViewableCreator>();
            IHysysViewable root = creator.GetRootViewable();
            myViewable = root.GetAttachedObject("ConfigMgr.100", false);

            // Only the first page opened in the process sets the shared dictionary's source, and
            // it loads Resources.xaml from the executable folder.
            if (Global.resourcedictionary == null)
            {
                Global.resourcedictionary = new ResourceDictionary();
                string hysysDir = SystemEnvironment.HysysExecutablePath;
                Global.resourcedictionary.Source = new System.Uri("file:" + hysysDir + "\\" + "Resources.xaml");
            }

            HysysInterface hysys = new HysysInterface();
            hysys.SetInterface(myViewable);

            XmlDocument doc = new XmlDocument();
            // The "Dummy/View/Child" path selected below depends on this markup.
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
            // The Grid name separates this form's attached controls from the report page's.
            builder.Attach(new Grid() { Name = "ResourcesOptions" });
            Global.formbuilder = builder;

            // The Loaded Handler needs to be here so the Odf2Xaml framework can receive an OnFeedback event and properly update UI values for the .net framework
            InitializeComponent();

            // clean up the builder object after intialization, this prevents the global builder leaking to other form opens and causing errors (because the views are not correctly separated)
            Global.formbuilder = null;

            // Pairs Subscribe in Loaded with Unsubscribe in Unloaded, so repeated load cycles do
            // not build up duplicate handlers.
            this.Loaded += new RoutedEventHandler(ResourcesOptions_Loaded);
            this.Unloaded += new RoutedEventHandler(ResourcesOptions_Unloaded);
        }

        // Required by Odf2Xaml for the Odf Views to work correctly.
        // Fix for PR 644126
        private void ResourcesOptions_Unloaded(object sender, RoutedEventArgs e)
        {
            IEventAggregator evtAggregator = UnityContainer.Resolve<IEventAggregator>();
            evtAggregator.GetEvent<UpdateDisplayEvent>().Unsubscribe(OnUpdateDisplayEvent);
        }

        private void ResourcesOptions_Loaded(object sender, RoutedEventArgs e)
        {
            IEventAggregator evtAggregator = UnityContainer.Resolve<IEventAggregator>();
            evtAggregator.GetEvent<UpdateDisplayEvent>().Subscribe(OnUpdateDisplayEvent);
        }
        /// <summary>
        /// Refreshes the Odf widgets; the plain WPF timer slider is not built by the FormBuilder
        /// and is set only by its own Loaded handler.
        /// </summary>
        private void OnUpdateDisplayEvent(UpdateDisplayEventArgs args)
        {
            builder.UpdateView();
        }
        [Dependency]
        public ResourcesOptionsViewModel ViewModel
        {
            get { return GetValue(ViewModelProperty) as ResourcesOptionsViewModel; }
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
            ResourcesOptions view = (d as ResourcesOptions);
            // A null assignment leaves the current DataContext and View link in place.
            if (args.NewValue != null)
            {
                view.DataContext = args.NewValue;
                (args.NewValue as ResourcesOptionsViewModel).View = view;
            }
        }

        /// <summary>
        /// Reset the ScaleSliderValue to the SystemEnvironment.NewUIDropDownAutofillResetTimer value.  
        /// This will be called every time the slider is loaded to a window (i.e. adbs, flowsheet tasks label, main stream properties).
        /// </summary>
        /// <param name="sender">Reference to the class that called the method</param>
        /// <param name="e">Event associated with the method</param>
        public void DropDownResetSliderLoaded(object sender, System.EventArgs e)
        {
            // Get reference to slider calling this function
            System.Windows.Controls.Slider slider = sender as System.Windows.Controls.Slider;

            // Adjust the slider thumb to the value stored in the SystemEnvironment variable already read from registry
            slider.Value = SystemEnvironment.NewUIDropDownAutofillResetTimer;
        }

        /// <summary>
        /// Update the SystemEnvironment.NewUIDropDownAutofillResetTimer value to equal the thumb location of the slider that is sent in.  This
        /// method is responsible for writing to the registry.  This method is called in three scenarios referenced via the XAML:
        /// 1.  As a Dirty Bit call back to auto-apply the saved slider value when another item in Options is changed.
        /// 2.  As a ValueChanged call back when the user clicks-dragging the slider thumb to a new location.
        /// 3.  As a ValueChanged call back when the user clicks to the sldier and it will move over at that location then set based on wherec lciccked on the slider.
        /// </summary>
        /// <param name="sender">Reference to the class that called the method</param>
        /// <param name="e">Event associated with the method</param>
        public void DropDownResetSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Set the system variable to User set value read in by the slider
            SystemEnvironment.NewUIDropDownAutofillResetTimer = e.NewValue;
            // Marks the event handled so the ValueChanged route stops at the slider and parent
            // handlers do not treat it as a second change.
            e.Handled = true;
        }
    }
}
