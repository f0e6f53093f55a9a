
/*
 * Code-behind for a WPF window that builds an Odf2Xaml form before its XAML loads. The constructor
 * resolves the root viewable from the Unity container and takes an attached object from it. It
 * then wraps that object in a HysysInterface that feeds a FormBuilder, and attaches the built form
 * to a new Grid. The builder is published through Odf2Xaml.Global only while InitializeComponent
 * runs. Setting ViewModel makes the view model the DataContext and gives it the window as View.
 */
namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// Interaction logic for AutoNamingOptions.xaml
    /// </summary>
    [System.Runtime.InteropServices.ProgIdAttribute("RensaVex.AutoNamingOptions")]
    public partial class AutoNamingOptions : System.Windows.Window
    {
        public static System.Windows.DependencyProperty ViewModelProperty = System.Windows.DependencyProperty.Register("ViewModel", typeof(AutoNamingOptionsViewModel), typeof(AutoNamingOptions), new System.Windows.FrameworkPropertyMetadata(null, new System.Windows.PropertyChangedCallback(OnViewModelPropertyChanged)));
        private BelneLia.RensaVex.Infrastructure.IHysysViewable myViewable = null;
        private Odf2Xaml.FormBuilder builder = null;

        /// <summary>
        /// UnityContainer must be assigned first because the next line resolves the viewable
        /// creator through that property.
        /// </summary>
        public AutoNamingOptions(IUnityContainer container) {
            this.UnityContainer = container;
            BelneLia.RensaVex.Infrastructure.IHysysViewable viewableAttachedObject = UnityContainer.Resolve<BelneLia.RensaVex.Infrastructure.IHysysViewableCreator>().GetRootViewable();
            myViewable = viewableAttachedObject.GetAttachedObject("ConfigMgr.100", false);
            // The resource dictionary is held in a shared static, so only the first window built
            // here creates and loads it. With an executable path of C:\App, the source becomes
            // file:C:\App\Resources.xaml.
            if( Odf2Xaml.Global.resourcedictionary == null ) {
                Odf2Xaml.Global.resourcedictionary = new System.Windows.ResourceDictionary();
                string path = BelneLia.RensaVex.Infrastructure.SystemEnvironment.HysysExecutablePath;
                Odf2Xaml.Global.resourcedictionary.Source = new System.Uri("file:" + path + "\\Resources.xaml");
            }
            Odf2Xaml.HysysInterface hysys = new Odf2Xaml.HysysInterface();
            hysys.SetInterface(myViewable);
            System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
            // The form is built from the Child element under a View named Variables. FormBuilder
            // also receives the root name and the whole document.
            xml.LoadXml("<Dummy><View name=\"Variables\"><Child/></View></Dummy>");
            System.Xml.XmlNode node = xml.SelectSingleNode("Dummy/View/Child");
            builder = new Odf2Xaml.FormBuilder(node, new Odf2Xaml.ViewMgr(), "Dummy", xml);
            builder.Hysys = hysys;
            builder.Build();
            System.Windows.Controls.Grid grid = new System.Windows.Controls.Grid();
            grid.Name = "AutoNamingOptions";
            builder.Attach(grid);

            // Global.formbuilder holds this builder only for the duration of InitializeComponent,
            // so it is set just before that call and cleared right after it.
            Odf2Xaml.Global.formbuilder = builder;
            this.InitializeComponent();
            Odf2Xaml.Global.formbuilder = null;
            this.Loaded += new System.Windows.RoutedEventHandler(AutoNamingOptions_Loaded);
        }

        private void AutoNamingOptions_Loaded(object sender, System.Windows.RoutedEventArgs e) {
        }

        #region Dependency Properties

        /// <summary>
        /// View model for the AutoNamingOptions Dialog
        /// </summary>
        [Dependency]
        public AutoNamingOptionsViewModel ViewModel {
            get { return GetValue(ViewModelProperty) as AutoNamingOptionsViewModel; }
            set { SetValue(ViewModelProperty, value); }
        }

        [Dependency]
        public IUnityContainer UnityContainer { get; set; }

        private static void OnViewModelPropertyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs args) {
            AutoNamingOptions window = d as AutoNamingOptions;
            // A null value changes nothing, so the previous view model stays bound as DataContext.
            if(args.NewValue != null) {
                window.DataContext = args.NewValue;
                (args.NewValue as AutoNamingOptionsViewModel).View = window;
            }
        }

        #endregion // Dependency Properties
    }
}
