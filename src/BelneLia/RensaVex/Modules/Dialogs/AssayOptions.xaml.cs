/*
 * Code-behind for a WPF window that gets its view model through Unity property injection. Setting
 * the ViewModel dependency property makes the view model the window's DataContext and passes the
 * window back to the view model through its View property.
 */
namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// Interaction logic for AssayOptions.xaml
    /// </summary>
    [System.Runtime.InteropServices.ProgIdAttribute("RensaVex.AssayOptions")]
    public partial class AssayOptions : System.Windows.Window
    {
        /// <summary>
        /// Registered once for the type with a null default. Every change runs
        /// OnViewModelPropertyChanged, including a set made by Unity through the [Dependency]
        /// attribute on the wrapper.
        /// </summary>
        public static System.Windows.DependencyProperty ViewModelProperty = System.Windows.DependencyProperty.Register("ViewModel", typeof(AssayOptionsViewModel), typeof(AssayOptions), new System.Windows.FrameworkPropertyMetadata(null, new System.Windows.PropertyChangedCallback(OnViewModelPropertyChanged)));

        public AssayOptions(IUnityContainer container) {
            // The [Dependency] attribute on this property lets Unity assign the container again
            // after construction.
            this.UnityContainer = container;
            this.InitializeComponent();
        }

        #region Dependency Properties

        /// <summary>
        /// View model for selecting assay options.
        /// </summary>
        [Dependency]
        public AssayOptionsViewModel ViewModel {
            get { return GetValue(ViewModelProperty) as AssayOptionsViewModel; }
            set { SetValue(ViewModelProperty, value); }
        }

        [Dependency]
        public IUnityContainer UnityContainer { get; set; }

        /// <summary>
        /// Method to handle the change of the view model.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="args"></param>
        private static void OnViewModelPropertyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs args) {
            AssayOptions window = d as AssayOptions;
            // A null new value leaves the DataContext and the old view model's View link as they
            // were.
            if(args.NewValue != null) {
                window.DataContext = args.NewValue;
                (args.NewValue as AssayOptionsViewModel).View = window;
            }
        }

        #endregion // Dependency Properties
    }
}
