/*
 * Pairs a dynamics options view model with its view. The view model takes its handle from the same
 * "ConfigMgr.100" attached object as the other option pages but defines no option variables, so
 * its _values collection receives nothing from CreateOptions. The view only loads its XAML and,
 * when a view model is assigned, makes it the data context and links it back to the view.
 */
using System.Windows;
using System.Windows.Controls;
using BelneLia.RensaVex.Infrastructure;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    public class DynamicsOptionsViewModel : OptionChildViewModel
    {
        public DynamicsOptionsViewModel(IUnityContainer container) : base(container)
        {
            // Uses the same configuration object handle as the column options page.
            Handle = UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable().GetAttachedObject("ConfigMgr.100").ViewableHandle();
        }
        
        /// <summary>
        /// Adds no variables, so this page registers nothing in _values.
        /// </summary>
        protected override void CreateOptions()
        {
        }
    }

    /// <summary>
    /// Interaction logic for DynamicsOptions.xaml
    /// </summary>
    [System.Runtime.InteropServices.ProgId("RensaVex.DynamicsOptions")]
    public partial class DynamicsOptions : UserControl
    {
        public static DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(DynamicsOptionsViewModel), typeof(DynamicsOptions), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnViewModelPropertyChanged)));

        [Dependency]
        public DynamicsOptionsViewModel ViewModel
        {
            get { return GetValue(ViewModelProperty) as DynamicsOptionsViewModel; }
            set { SetValue(ViewModelProperty, value); }
        }

        [Dependency]
        public IUnityContainer UnityContainer { get; set; }

        /// <summary>
        /// Only loads the XAML; the container argument is not stored, so UnityContainer is filled
        /// only through property injection.
        /// </summary>
        public DynamicsOptions(IUnityContainer container)
        {
            InitializeComponent();
        }

        /// <summary>
        /// A non-null view model becomes the DataContext and receives this view as its View; a null
        /// value changes nothing.
        /// </summary>
        private static void OnViewModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DynamicsOptions view = d as DynamicsOptions;
            if (args.NewValue != null)
            {
                view.DataContext = args.NewValue;
                (args.NewValue as DynamicsOptionsViewModel).View = view;
            }
        }

    }
}
