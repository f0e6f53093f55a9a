/*
 * An options window whose view model is a dependency property; assigning a non-null one makes it
 * the DataContext and hands it a back reference through its View property. ViewModel and
 * UnityContainer carry Unity's Dependency attribute, so Unity may inject them when it builds this
 * window. The constructor also stores the passed container before loading the XAML.
 */
using System.Windows;
using System.Runtime.InteropServices;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// Interaction logic for HomeSimulationOptions.xaml
    /// </summary>
    [ProgId("RensaVex.HomeSimulationOptions")]
    public partial class HomeSimulationOptions : Window
    {
        public static DependencyProperty ViewModelProperty = DependencyProperty.Register

        ("ViewModel", typeof(HomeSimulationOptionsViewModel), typeof(HomeSimulationOptions), new FrameworkPropertyMetadata(null, OnViewModelPropertyChanged));

        public HomeSimulationOptions(IUnityContainer container)
        {
            UnityContainer = container;
            InitializeComponent();
        }

        [Dependency]
        public HomeSimulationOptionsViewModel ViewModel
        {
            get { return GetValue(ViewModelProperty) as HomeSimulationOptionsViewModel; }
            set { SetValue(ViewModelProperty, value); }
        }

        [Dependency]
        public IUnityContainer UnityContainer { get; set; }

        static void OnViewModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var view = (d as HomeSimulationOptions);
            // A null assignment leaves the previous DataContext and View link unchanged.
            if (args.NewValue != null)
            {
                view.DataContext = args.NewValue;
                (args.NewValue as HomeSimulationOptionsViewModel).View = view;
            }
        }

    }
}
