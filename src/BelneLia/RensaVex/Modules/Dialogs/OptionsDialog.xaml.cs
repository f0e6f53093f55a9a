using System;
using System.ComponentModel;
using System.Windows;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// The preferences window: the page titles of OptionsDialogViewModel on the left, the selected
    /// page on the right, and OK, Cancel and the preference set commands below.
    /// </summary>
    public partial class OptionsDialog : Window
    {
        private readonly FrameworkElement[] _pages;

        /// <summary>
        /// The pages are built around the view model's own page view models, in the order of
        /// ListBoxOptions, so SelectedOption indexes them and OK applies what the pages show.
        /// </summary>
        public OptionsDialog(IUnityContainer container)
        {
            ViewModel = container.Resolve<OptionsDialogViewModel>();
            ViewModel.View = this;
            _pages = new FrameworkElement[]
            {
                new SimulationDialog(container) { ViewModel = ViewModel.SimulationDialogViewModel },
                new ReportOptions(container) { ViewModel = ViewModel.ReportOptionsViewModel },
                new ColumnOptions(container) { ViewModel = ViewModel.ColumnOptionsViewModel },
                new UnitsOfMeasueOptions(container) { ViewModel = ViewModel.UnitsOfMeasureViewModel },
                new AspenPropertiesOptions(container) { ViewModel = ViewModel.AspenPropertiesOptionsViewModel },
                new ResourcesOptions(container) { ViewModel = ViewModel.ResourcesOptionsViewModel },
            };

            InitializeComponent();
            DataContext = ViewModel;
            ViewModel.PropertyChanged += OnViewModelPropertyChanged;
            ShowSelectedPage();
        }

        public OptionsDialogViewModel ViewModel { get; private set; }

        /// <summary>
        /// Shows the page a view name asks for: a page title, a page's type name, or
        /// "NewUnitSetView" for the units page. Any other name leaves the selection as it is.
        /// </summary>
        public void SetView(string view)
        {
            int index = ViewModel.ListBoxOptions.IndexOf(view);
            if (index < 0)
            {
                index = Array.FindIndex(_pages, page => page.GetType().Name == view
                    || (view == "NewUnitSetView" && page is UnitsOfMeasueOptions));
            }
            if (index >= 0)
            {
                ViewModel.SelectedOption = index;
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedOption")
            {
                ShowSelectedPage();
            }
        }

        private void ShowSelectedPage()
        {
            int index = ViewModel.SelectedOption;
            pageHost.Content = (index >= 0 && index < _pages.Length) ? _pages[index] : null;
        }
    }
}
