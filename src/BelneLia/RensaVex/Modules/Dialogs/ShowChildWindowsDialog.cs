/*
 * A WPF dialog window whose view model arrives through the ViewModel dependency property, which
 * the Unity container can fill because it is marked with the Dependency attribute. Each time a
 * non-null view model is set, the change callback makes it the window's DataContext and gives it a
 * back-reference to the window.
 */
using System.Windows;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// ShowChildWindows class interaction logic spec'd by:
    ///
    ///     HyTRS: SS-24080
    ///     HyDS:  SSDS-23741
    /// </summary>
    [System.Runtime.InteropServices.ProgId("RensaVex.ShowChildWindows")]
    public partial class ShowChildWindowsDialog : Window
    {
        public static DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(ShowChildWindowsDialogViewModel), typeof(ShowChildWindowsDialog),
            new FrameworkPropertyMetadata(null, OnViewModelPropertyChanged));

        public ShowChildWindowsDialog(IUnityContainer container)
        {
            UnityContainer = container;
            // The container is stored before the XAML loads.
            InitializeComponent();
        }
        [Dependency]
        public ShowChildWindowsDialogViewModel ViewModel
        {
            get { return GetValue(ViewModelProperty) as ShowChildWindowsDialogViewModel; }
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
            ShowChildWindowsDialog view = (d as ShowChildWindowsDialog);
            // Setting ViewModel to null is ignored, so the previous DataContext and the old view
            // model's back-reference to the window remain.
            if (args.NewValue != null)
            {
                view.DataContext = args.NewValue;
                (args.NewValue as ShowChildWindowsDialogViewModel).View = view;
            }
        }
    }
}
