/*
 * Backs the options dialog window. It holds one injected child view model per options page as
 * dependency properties, a list of page titles with the selected index, and commands that talk to
 * the application session. OK applies the Aspen properties page, sends the write-configuration
 * message and, unless an error is flagged, publishes a close event and closes View. Load sends the
 * load message and then refreshes the simulation, report and column pages, while Save sends a
 * separate WriteConfigInfoAs message. View must be set before OK or Load runs, since both use it.
 */
using BelneLia.RensaVex.Localization;
using BelneLia.RensaVex.Localization.Properties;
using BelneLia.RensaVex.Infrastructure;

using BelneLia.LanroVex.MMControls.CompositeEvents;

using BelneLia.Visualisation.CommonShell;


using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    public class OptionsDialogViewModel : DependencyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Each page view model is stored as a dependency property with a null default so it can be
        /// bound; the container fills them through the [Dependency] setters below.
        /// </summary>
        public static DependencyProperty SimulationDialogViewModelProperty =
            DependencyProperty.Register(nameof(SimulationDialogViewModel), typeof(SimulationDialogViewModel), typeof(OptionsDialogViewModel),
                new FrameworkPropertyMetadata(null));
        public static DependencyProperty ReportOptionsViewModelProperty =
            DependencyProperty.Register(nameof(ReportOptionsViewModel), typeof(ReportOptionsViewModel), typeof(OptionsDialogViewModel),
                new FrameworkPropertyMetadata(null));
        public static DependencyProperty ColumnOptionsViewModelProperty =
            DependencyProperty.Register(nameof(ColumnOptionsViewModel), typeof(ColumnOptionsViewModel), typeof(OptionsDialogViewModel),
                new FrameworkPropertyMetadata(null));
        public static DependencyProperty UnitsOfMeasureViewModelProperty =
               DependencyProperty.Register(nameof(UnitsOfMeasureViewModel), typeof(UnitsOfMeasueOptionsViewModel), typeof(OptionsDialogViewModel),
                   new FrameworkPropertyMetadata(null));
        public static DependencyProperty AspenPropertiesOptionsViewModelProperty =
               DependencyProperty.Register(nameof(AspenPropertiesOptionsViewModel), typeof(AspenPropertiesOptionsViewModel), typeof(OptionsDialogViewModel),
                   new FrameworkPropertyMetadata(null));
        public static DependencyProperty ResourcesOptionsViewModelProperty =
                DependencyProperty.Register(nameof(ResourcesOptionsViewModel), typeof(ResourcesOptionsViewModel), typeof(OptionsDialogViewModel),
                    new FrameworkPropertyMetadata(null));

        private bool _hasError;
        private int _selectedOption;
        private DelegateCommand<object> _commandOnOK;
        /// <summary>
        /// Static, so it is shared by every instance: each constructor replaces it, and
        /// ListBoxOptions on any instance returns the list built most recently.
        /// </summary>
        private static List<String> ListOptions = null;
        private DelegateCommand<object> _loadPreferenceSet;
        private DelegateCommand<object> _savePreferenceSet;

        public OptionsDialogViewModel(IUnityContainer container)
        {
            UnityContainer = container;
            // Titles go in this fixed order, so index 0 is the simulation title and index 5 the
            // resources one.
            ListOptions = new List<String>();
            ListOptions.Add(Resources.Simulation);
            ListOptions.Add(Resources.Reports);
            ListOptions.Add(Resources.Equipment);
            ListOptions.Add(Resources.UnitsOfMeasure);
            ListOptions.Add(HysysShellDialogsResource.AspenPropertiesOptions);
            ListOptions.Add(HysysShellDialogsResource.ResourcesOptions); 
        }

        private IUnityContainer UnityContainer { get; set; }
        public Window View { get; set; }

        [Dependency]
        public SimulationDialogViewModel SimulationDialogViewModel
        {
            get { return GetValue(SimulationDialogViewModelProperty) as SimulationDialogViewModel; }
            set { SetValue(SimulationDialogViewModelProperty, value); }
        }

        [Dependency]
        public ReportOptionsViewModel ReportOptionsViewModel
        {
            get { return GetValue(ReportOptionsViewModelProperty) as ReportOptionsViewModel; }
            set { SetValue(ReportOptionsViewModelProperty, value); }
        }

        [Dependency]
        public ColumnOptionsViewModel ColumnOptionsViewModel
        {
            get { return GetValue(ColumnOptionsViewModelProperty) as ColumnOptionsViewModel; }
            set { SetValue(ColumnOptionsViewModelProperty, value); }
        }
       
        [Dependency]
        public UnitsOfMeasueOptionsViewModel UnitsOfMeasureViewModel
        {
            get { return GetValue(UnitsOfMeasureViewModelProperty) as UnitsOfMeasueOptionsViewModel; }
            set { SetValue(UnitsOfMeasureViewModelProperty, value); }
        }

        [Dependency]
        public AspenPropertiesOptionsViewModel AspenPropertiesOptionsViewModel
        {
            get { return GetValue(AspenPropertiesOptionsViewModelProperty) as AspenPropertiesOptionsViewModel; }
            set { SetValue(AspenPropertiesOptionsViewModelProperty, value); }
        }

        [Dependency]
        public ResourcesOptionsViewModel ResourcesOptionsViewModel
        {
            get { return GetValue(ResourcesOptionsViewModelProperty) as ResourcesOptionsViewModel; }
            set { SetValue(ResourcesOptionsViewModelProperty, value); }
        }

        #region Public Methods

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string changed)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(changed));
            }
        }

        #endregion Public Methods

        public List<String> ListBoxOptions
        {
            get
            {
                return ListOptions;
            }
        }

        public int SelectedOption
        {
            get { return _selectedOption; }
            set
            {
                // Raises PropertyChanged on every set, even when the index is unchanged.
                _selectedOption = value;
                this.OnPropertyChanged("SelectedOption");
            }
        }

        public ICommand CommandOnOK
        {
            get
            {
                // Created on first access and cached, so every binding shares one command whose
                // enabled state comes from CanExecuteCommandOnOK.
                if (_commandOnOK == null)
                {
                    _commandOnOK = new DelegateCommand<object>(ExecuteCommandOnOK, CanExecuteCommandOnOK);
                }

                return _commandOnOK;
            }
        }

        private void ExecuteCommandOnOK(object arg)
        {
            // Only the Aspen properties page gets an explicit apply here, and it runs before the
            // session is told to write configuration.
            AspenPropertiesOptionsViewModel.OnApply();
            (UnityContainer.Resolve<IHysysAppSession>()).SendMsgToSession("ConfigMgr.100:WriteConfigInfo");
            if (!_hasError)
            {
                // Listeners receive DialogResult true before the window itself is closed.
                UnityContainer.Resolve<IEventAggregator>().GetEvent<CloseFormEvent>().Publish(new CloseFormEventArgs() { DialogResult = true });
                View.Close();
            }
        }

        private bool CanExecuteCommandOnOK(object arg)
        {
            // OK is disabled when the main window is not a CommonShellWindow or has no navigator
            // bar.
            var shell = Application.Current.MainWindow as CommonShellWindow;
            if (shell == null || shell.NavigatorBar == null)
            {
                return false;
            }

            // With no group selected OK is enabled; otherwise it is disabled only when the
            // selected group's key equals NavigationGroupKeys.EnergyAnalysisGroup ignoring case,
            // so a key that differs from it only in letter case still disables OK.
            if (shell.NavigatorBar.SelectedGroup == null)
            {
                return true;
            }

            return String.Compare(shell.NavigatorBar.SelectedGroup.Key, NavigationGroupKeys.EnergyAnalysisGroup, true) != 0;
        }


        public ICommand LoadPreferenceSet
        {
            get
            {
                if (_loadPreferenceSet == null)
                {
                    // No CanExecute delegate is given, so this command stays enabled.
                    _loadPreferenceSet = new DelegateCommand<object>(Execute_LoadPreferenceSet);
                }
                return _loadPreferenceSet;
            }
        }

        private void Execute_LoadPreferenceSet(object arg)
        {
            (UnityContainer.Resolve<IHysysAppSession>()).SendMsgToSession("ConfigMgr.100:LoadConfigInfo");
            // The wait cursor covers the page refreshes, and setting Cursor to null afterwards
            // returns the window to its inherited cursor. Only these three pages are refreshed
            // after loading.
            this.View.Cursor = System.Windows.Input.Cursors.Wait;
            this.SimulationDialogViewModel.Refresh();
            this.ReportOptionsViewModel.Refresh();
            this.ColumnOptionsViewModel.Refresh();
            this.View.Cursor = null;
        }
         public ICommand SavePreferenceSet
        {
            get
            {
                if (_savePreferenceSet == null)
                {
                    // Like Load, built lazily on first access and without a CanExecute check.
                    _savePreferenceSet = new DelegateCommand<object>(Execute_SavePreferenceSet);
                }
                return _savePreferenceSet;
            }
        }

        /// <summary>
        /// Only sends the message; no page is refreshed afterwards.
        /// </summary>
        private void Execute_SavePreferenceSet(object arg)
        {
            (UnityContainer.Resolve<IHysysAppSession>()).SendMsgToSession("ConfigMgr.100:WriteConfigInfoAs");
        }
    }
}
