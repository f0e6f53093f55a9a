using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;


using BelneLia.WpfControls.Engineering;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// User interface to configure Aspen Properties session and databanks
    /// </summary>
    [ProgId("RensaVex.AspenPropertiesOptions")]
    public partial class AspenPropertiesOptions : UserControl
    {
		/// <summary>
		/// Constructor
		/// </summary>
		public AspenPropertiesOptions(IUnityContainer container)
        {
            // The container is set before InitializeComponent so that XAML-created controls that
            // read it find it already set.
            UnityContainer = container; // Set first before InitializeComponent() is executed 
            InitializeComponent();
            // Lets the user reorder databanks, which implies the list order matters.
            lstpAPEDDataBanks.SetValue(AesListPicker.CanReorderProperty, true);
        }

        /// <summary>
        /// Unity dependency injection for view model
        /// </summary>
        [Dependency]
        public AspenPropertiesOptionsViewModel ViewModel
        {
            get { return GetValue(ViewModelProperty) as AspenPropertiesOptionsViewModel; }
            set { SetValue(ViewModelProperty, value); }
        }
        
        /// <summary>
        /// The Unity [Dependency] setter goes through this property, so the change callback wires
        /// the view model.
        /// </summary>
        public static DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(AspenPropertiesOptionsViewModel), typeof(AspenPropertiesOptions), new FrameworkPropertyMetadata((AspenPropertiesOptionsViewModel)null, OnViewModelPropertyChanged));
        
        static void OnViewModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            AspenPropertiesOptions apod = d as AspenPropertiesOptions;
            // Setting the view model to null leaves the old DataContext and View link in place.
            if (args.NewValue != null)
            {
                // The view model gets a back-reference to its view, in addition to being the
                // DataContext.
                apod.DataContext = args.NewValue;
				(args.NewValue as AspenPropertiesOptionsViewModel).View = apod;
            }
        }

        /// <summary>
        /// Unity dependency injection for unity container
        /// </summary>
        [Dependency]
        public IUnityContainer UnityContainer { get; set; }
    }
}
