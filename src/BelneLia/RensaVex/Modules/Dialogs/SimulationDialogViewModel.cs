/*
 * A view model for a simulation options page that exposes many persisted settings as bindable
 * properties. The constructor finds a configuration object under the root viewable and stores its
 * handle. CreateOptions then wraps one path string on that handle per setting as a boolean or
 * integer variable object and adds each to the inherited _values list. Some settings are instead
 * read and written straight through SystemEnvironment, TurboStartHelper or CfsClientSettings.
 * Three commands open modal sub-dialogs, each owned by the window that hosts this page's view.
 */
using System.Windows.Input;
using BelneLia.RensaVex.Infrastructure;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;
using BelneLia.Visualisation.CommonShell;
using System.Collections.ObjectModel;
using System.Windows;
using BelneLia.RensaVex.Localization;
using BelneLia.RensaVex.Localization.Properties;
using Infragistics.Windows;
using BelneLia.InContextGuidance.CfsNet;
using HysysShell;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// Most properties follow one pattern: a private field holding a HysysVariable, exposed through
    /// a getter and a private setter that raises PropertyChanged. A few properties instead project
    /// one underlying variable or environment value into several bool views.
    /// </summary>
    public class SimulationDialogViewModel : OptionChildViewModel
    {
        /// <summary>
        /// Holds the in-memory copy of the turbo start setting; it starts false and is overwritten
        /// from TurboStartHelper near the end of CreateOptions.
        /// </summary>
        bool _AllowTurboStart;

        /// <summary>
        /// Unlike the variable-backed options, this one is a plain bool whose storage lives behind
        /// TurboStartHelper as an integer, 1 for on and 0 for off.
        /// </summary>
        public bool AutoTurboStart
        {
            get { return _AllowTurboStart; }
            set
            {
                // The equality guard means both the notification and the external write happen
                // only on a real change, so assigning the current value again is a no-op.
                if (_AllowTurboStart != value)
                {
                    _AllowTurboStart = value;
                    OnPropertyChanged("AutoTurboStart");
                    // The value is written through as soon as it changes rather than being
                    // collected in _values with the other options.
                    TurboStartHelper.SetTurboStartSetting(_AllowTurboStart ? 1 : 0);
                }
            }
        }

        HysysVariable _allowMultipleStream;
        /// <summary>
        /// The private setter lets only this class swap the variable object, which CreateOptions
        /// does once; views work through the object this getter returns.
        /// </summary>
        public HysysVariable AllowMultipleStream
        {
            get { return _allowMultipleStream; }
            private set
            {
                _allowMultipleStream = value;
                OnPropertyChanged("AllowMultipleStream");
            }
        }

        HysysVariable _stopAtMaxIteartionInAdjust;
        public HysysVariable StopAtMaxIteartionInAdjust
        {
            get { return _stopAtMaxIteartionInAdjust; }
            private set
            {
                _stopAtMaxIteartionInAdjust = value;
                OnPropertyChanged("StopAtMaxIteartionInAdjust");
            }
        }

        HysysVariable _viewNewStreamsOnCreate;
        public HysysVariable ViewNewStreamsOnCreate
        {
            get { return _viewNewStreamsOnCreate; }
            private set
            {
                _viewNewStreamsOnCreate = value;
                OnPropertyChanged("ViewNewStreamsOnCreate");
            }
        }

        HysysVariable _XMLFluidPackageToFile;
        public HysysVariable XMLFluidPackageToFile
        {
            get { return _XMLFluidPackageToFile; }
            private set
            {
                _XMLFluidPackageToFile = value;
                OnPropertyChanged("XMLFluidPackageToFile");
            }
        }

        HysysVariable _recordNotesModifyTime;
        public HysysVariable RecordNotesModifyTime
        {
            get { return _recordNotesModifyTime; }
            private set
            {
                _recordNotesModifyTime = value;
                OnPropertyChanged("RecordNotesModifyTime");
            }
        }

        HysysVariable _useInputExperts;
        public HysysVariable UseInputExperts
        {
            get { return _useInputExperts; }
            private set
            {
                _useInputExperts = value;
                OnPropertyChanged("UseInputExperts");
            }
        }

        HysysVariable _AutoAddSRU;
        public HysysVariable AutoAddSRU
        {
            get { return _AutoAddSRU; }
            private set
            {
                _AutoAddSRU = value;
                OnPropertyChanged("AutoAddSRU");
            }
        }

        /// <summary>
        /// Created lazily on first read of ModifyAutomaticNaming and cached, so every later read
        /// returns the same command instance.
        /// </summary>
        DelegateCommand<object> _modifyAutomaticNaming;
        public ICommand ModifyAutomaticNaming
        {
            get
            {
                if (_modifyAutomaticNaming == null)
                    _modifyAutomaticNaming = new DelegateCommand<object>(Execute_ModifyAutomaticNaming);
                return _modifyAutomaticNaming;
            }
        }

        /// <summary>
        /// Resolves the naming dialog from the container, parents it to the window that contains
        /// this page's view, and shows it modally; this call does not return until the dialog is
        /// closed.
        /// </summary>
        void Execute_ModifyAutomaticNaming(object arg)
        {
            AutoNamingOptions dlg = UnityContainer.Resolve<AutoNamingOptions>();
            // GetAncestorFromType walks up from the view to the nearest Window. If View is not a
            // DependencyObject the cast yields null, and a failed match also leaves rootWindow
            // null, so the dialog is then shown without an owner.
            Window rootWindow = Utilities.GetAncestorFromType(View as DependencyObject, typeof(Window), true) as Window;
            dlg.Owner = rootWindow;
            dlg.ShowDialog();
        }

        HysysVariable _activateCorrelations;
        public HysysVariable ActivateCorrelations
        {
            get { return _activateCorrelations; }
            private set
            {
                _activateCorrelations = value;
                OnPropertyChanged("ActivateCorrelations");
            }
        }

        HysysVariable _confirmBeforeAddingCorrelations;
        public HysysVariable ConfirmBeforeAddingCorrelations
        {
            get { return _confirmBeforeAddingCorrelations; }
            private set
            {
                _confirmBeforeAddingCorrelations = value;
                OnPropertyChanged("ConfirmBeforeAddingCorrelations");
            }
        }

        HysysVariable _displayTraceErrors;
        public HysysVariable DisplayTraceErrors
        {
            get { return _displayTraceErrors; }
            private set
            {
                _displayTraceErrors = value;
                OnPropertyChanged("DisplayTraceErrors");
            }
        }

        HysysVariable _displayNumericalErrors;
        public HysysVariable DisplayNumericalErrors
        {
            get { return _displayNumericalErrors; }
            private set
            {
                _displayNumericalErrors = value;
                OnPropertyChanged("DisplayNumericalErrors");
            }
        }

        HysysVariable _prefixErrors;
        public HysysVariable PrefixErrors
        {
            get { return _prefixErrors; }
            private set
            {
                _prefixErrors = value;
                OnPropertyChanged("PrefixErrors");
            }
        }

        HysysVariable _identifyNumErrSrc;
        public HysysVariable IdentifyNumErrSrc
        {
            get { return _identifyNumErrSrc; }
            private set
            {
                _identifyNumErrSrc = value;
                OnPropertyChanged("IdentifyNumErrSrc");
            }
        }

        HysysVariable _autoSave;
        public HysysVariable AutoSave
        {
            get { return _autoSave; }
            private set
            {
                _autoSave = value;
                OnPropertyChanged("AutoSave");
            }
        }

        /// <summary>
        /// Wraps an integer variable rather than a boolean one, unlike the surrounding auto-save
        /// options.
        /// </summary>
        HysysVariable _autoSaveInterval;
        public HysysVariable AutoSaveInterval
        {
            get { return _autoSaveInterval; }
            private set
            {
                _autoSaveInterval = value;
                OnPropertyChanged("AutoSaveInterval");
            }
        }

        HysysVariable _saveWhileIntegrating;
        public HysysVariable SaveWhileIntegrating
        {
            get { return _saveWhileIntegrating; }
            private set
            {
                _saveWhileIntegrating = value;
                OnPropertyChanged("SaveWhileIntegrating");
            }
        }

        HysysVariable _cascadeBackups;
        public HysysVariable CascadeBackups
        {
            get { return _cascadeBackups; }
            private set
            {
                _cascadeBackups = value;
                OnPropertyChanged("CascadeBackups");
            }
        }

        HysysVariable _showTooltips;
        public HysysVariable ShowTooltips
        {
            get { return _showTooltips; }
            private set
            {
                _showTooltips = value;
                OnPropertyChanged("ShowTooltips");
            }
        }

        /// <summary>
        /// A new collection is built on every read. Position is meaningful: UserDefined is at index
        /// 0 and Default at index 1.
        /// </summary>
        public Collection<string> UnitSetTypes
        {
            get
            {
                Collection<string> _items = new Collection<string>();
                _items.Add(Resources.UserDefined);
                _items.Add(Resources.Default);
                return _items;
            }
        }

        /// <summary>
        /// Backed by an integer variable, so the stored value is a number rather than one of the
        /// strings in UnitSetTypes.
        /// </summary>
        HysysVariable _selectedUnitSetType;
        public HysysVariable SelectedUnitSetType
        {
            get { return _selectedUnitSetType; }
            private set
            {
                _selectedUnitSetType = value;
                OnPropertyChanged("SelectedUnitSetType");
            }
        }

        HysysVariable _euroInTooltip;
        public HysysVariable EuroInTooltip
        {
            get { return _euroInTooltip; }
            private set
            {
                _euroInTooltip = value;
                OnPropertyChanged("EuroInTooltip");
            }
        }

        HysysVariable _SIInTooltip;
        public HysysVariable SIInTooltip
        {
            get { return _SIInTooltip; }
            private set
            {
                _SIInTooltip = value;
                OnPropertyChanged("SIInTooltip");
            }
        }

        HysysVariable _fieldInTooltip;
        public HysysVariable FieldInTooltip
        {
            get { return _fieldInTooltip; }
            private set
            {
                _fieldInTooltip = value;
                OnPropertyChanged("FieldInTooltip");
            }
        }

        HysysVariable _calculatedInTooltip;
        public HysysVariable CalculatedInTooltip
        {
            get { return _calculatedInTooltip; }
            private set
            {
                _calculatedInTooltip = value;
                OnPropertyChanged("CalculatedInTooltip");
            }
        }

        HysysVariable _showPFDFlyby;
        public HysysVariable ShowPFDFlyby
        {
            get { return _showPFDFlyby; }
            private set
            {
                _showPFDFlyby = value;
                OnPropertyChanged("ShowPFDFlyby");
            }
        }

        HysysVariable _dynamicsSpecificationBackground;
        public HysysVariable DynamicsSpecificationBackground
        {
            get { return _dynamicsSpecificationBackground; }
            private set
            {
                _dynamicsSpecificationBackground = value;
                OnPropertyChanged("DynamicsSpecificationBackground");
            }
        }

        HysysVariable _dynamicsPerformChecks;
        public HysysVariable DynamicsPerformChecks
        {
            get { return _dynamicsPerformChecks; }
            private set
            {
                _dynamicsPerformChecks = value;
                OnPropertyChanged("DynamicsPerformChecks");
            }
        }

        HysysVariable _dynamicsSaveSSCase;
        public HysysVariable DynamicsSaveSSCase
        {
            get { return _dynamicsSaveSSCase; }
            private set
            {
                _dynamicsSaveSSCase = value;
                OnPropertyChanged("DynamicsSaveSSCase");
            }
        }

        HysysVariable _dynamicsTraceAlarms;
        public HysysVariable DynamicsTraceAlarms
        {
            get { return _dynamicsTraceAlarms; }
            private set
            {
                _dynamicsTraceAlarms = value;
                OnPropertyChanged("DynamicsTraceAlarms");
            }
        }

        HysysVariable _dynamicsIgnoreConvergenceFailures;
        public HysysVariable DynamicsIgnoreConvergenceFailures
        {
            get { return _dynamicsIgnoreConvergenceFailures; }
            private set
            {
                _dynamicsIgnoreConvergenceFailures = value;
                OnPropertyChanged("DynamicsIgnoreConvergenceFailures");
            }
        }

        /// <summary>
        /// An integer variable paired with the two entries of FileDialogStyles; CreateOptions
        /// assigns its backing field directly.
        /// </summary>
        HysysVariable _zenrevikDlg;
        public HysysVariable ZenrevikDialog
        {
            get { return _zenrevikDlg; }
            private set
            {
                _zenrevikDlg = value;
                OnPropertyChanged("ZenrevikDialog");
            }
        }

        /// <summary>
        /// Rebuilt on each read with two fixed entries: the standard Windows picker at index 0 and
        /// the alternative picker at index 1.
        /// </summary>
        public Collection<string> FileDialogStyles
        {
            get
            {
                Collection<string> _items = new Collection<string>();
                _items.Add(HysysShellDialogsResource.StandardWindowsFilePicker);
                _items.Add(HysysShellDialogsResource.ZenrevikFilePicker);
                return _items;
            }
        }

        /// <summary>
        /// Nine entries, Diag0 through Diag8 in order, so their indexes run from 0 to 8; a new
        /// collection is returned on each read.
        /// </summary>
        public Collection<string> DiagnosticLevels
        {
            get
            {
                Collection<string> items = new Collection<string>();
                items.Add(Resources.Diag0);
                items.Add(Resources.Diag1);
                items.Add(Resources.Diag2);
                items.Add(Resources.Diag3);
                items.Add(Resources.Diag4);
                items.Add(Resources.Diag5);
                items.Add(Resources.Diag6);
                items.Add(Resources.Diag7);
                items.Add(Resources.Diag8);
                return items;
            }
        }

        /// <summary>
        /// This and the four diagnostic level properties after it are integer variables on "Enum."
        /// paths rather than ExtraData paths.
        /// </summary>
        HysysVariable _systemDiagnosticLevel;
        public HysysVariable SystemDiagnosticLevel
        {
            get { return _systemDiagnosticLevel; }
            private set
            {
                _systemDiagnosticLevel = value;
                OnPropertyChanged("SystemDiagnosticLevel");
            }
        }

        HysysVariable _propertiesDiagnosticLevel;
        public HysysVariable PropertiesDiagnosticLevel
        {
            get { return _propertiesDiagnosticLevel; }
            private set
            {
                _propertiesDiagnosticLevel = value;
                OnPropertyChanged("PropertiesDiagnosticLevel");
            }
        }

        HysysVariable _systemHistoryDiagLevel;
        public HysysVariable SystemHistoryDiagLevel
        {
            get { return _systemHistoryDiagLevel; }
            private set
            {
                _systemHistoryDiagLevel = value;
                OnPropertyChanged("SystemHistoryDiagLevel");
            }
        }

        HysysVariable _propertiesHistoryDiagLevel;
        public HysysVariable PropertiesHistoryDiagLevel
        {
            get { return _propertiesHistoryDiagLevel; }
            private set
            {
                _propertiesHistoryDiagLevel = value;
                OnPropertyChanged("PropertiesHistoryDiagLevel");
            }
        }

        HysysVariable _flashHistoryDiagLevel;
        public HysysVariable FlashHistoryDiagLevel
        {
            get { return _flashHistoryDiagLevel; }
            private set
            {
                _flashHistoryDiagLevel = value;
                OnPropertyChanged("FlashHistoryDiagLevel");
            }
        }


        /// <summary>
        /// Uses a "Count." path with a named suffix, the only option in CreateOptions read through
        /// that path form.
        /// </summary>
        HysysVariable _heatCurveIntervals;
        public HysysVariable HeatCurveIntervals
        {
            get { return _heatCurveIntervals; }
            private set
            {
                _heatCurveIntervals = value;
                OnPropertyChanged("HeatCurveIntervals");
            }
        }

        HysysVariable _BIPWarning;
        public HysysVariable BIPWarning
        {
            get { return _BIPWarning; }
            private set
            {
                _BIPWarning = value;
                OnPropertyChanged("BIPWarning");
            }
        }

        HysysVariable _propertyPacakgeWarning;
        public HysysVariable PropertyPacakgeWarning
        {
            get { return _propertyPacakgeWarning; }
            private set
            {
                _propertyPacakgeWarning = value;
                OnPropertyChanged("PropertyPacakgeWarning");
            }
        }

        /// <summary>
        /// Same lazy, cached pattern as ModifyAutomaticNaming, here for the user-defined unit set
        /// dialog.
        /// </summary>
        DelegateCommand<object> _userDefinedUnitSetCommand;
        public ICommand UserDefinedUnitSetCommand
        {
            get
            {
                if (_userDefinedUnitSetCommand == null)
                    _userDefinedUnitSetCommand = new DelegateCommand<object>(Execute_UserDefinedUnitSetCommand);
                return _userDefinedUnitSetCommand;
            }
        }

        /// <summary>
        /// Resolves the unit set dialog, finds the owning window the same way as
        /// Execute_ModifyAutomaticNaming, and shows it modally.
        /// </summary>
        void Execute_UserDefinedUnitSetCommand(object arg)
        {
            UserDefinedUnitsSet dlg = UnityContainer.Resolve<UserDefinedUnitsSet>();
            Window rootWindow = Utilities.GetAncestorFromType(View as DependencyObject, typeof(Window), true) as Window;
            dlg.Owner = rootWindow;
            dlg.ShowDialog();
        }

        /// <summary>
        /// Lazily created and cached, like the other two commands.
        /// </summary>
        DelegateCommand<object> _specifyFlyByCommand;
        public ICommand SpecifyFlyByCommand
        {
            get
            {
                if (_specifyFlyByCommand == null)
                    _specifyFlyByCommand = new DelegateCommand<object>(Execute_SpecifyFlyByCommand);
                return _specifyFlyByCommand;
            }
        }

        /// <summary>
        /// Opens the flyby options dialog modally over the window that contains this page's view.
        /// </summary>
        void Execute_SpecifyFlyByCommand(object arg)
        {
            PFDFlybyOptions dlg = UnityContainer.Resolve<PFDFlybyOptions>();
            Window rootWindow = Utilities.GetAncestorFromType(View as DependencyObject, typeof(Window), true) as Window;
            dlg.Owner = rootWindow;
            dlg.ShowDialog();
        }

        /// <summary>
        /// One boolean variable backs two mutually exclusive bool views, ClassicColorIsChecked and
        /// DefaultColorIsChecked, which behave like a pair of radio buttons. It is only assigned in
        /// CreateOptions, so these properties read it only after that has run.
        /// </summary>
        HysysVariable _checkOption;
        public bool? ClassicColorIsChecked
        {
            get
            {
                // The as cast gives null if the stored value is not a bool, which a bound control
                // shows as neither checked nor unchecked.
                return _checkOption.Value as bool?;
            }
            set
            {
                // Only true is acted on; setting false or null leaves the variable untouched, so a
                // radio button losing its check does not undo the choice made by its partner.
                if (value.HasValue)
                {
                    if (value == true)
                    {
                        _checkOption.Value = true;
                        // Both properties are raised because one stored value drives both. For
                        // example, with the value false, setting this to true stores true, so
                        // Classic now reads true and Default reads false.
                        OnPropertyChanged("ClassicColorIsChecked");
                        OnPropertyChanged("DefaultColorIsChecked");
                    }
                }
            }
        }

        /// <summary>
        /// The inverse view of the same variable: true here means the stored value is false.
        /// </summary>
        public bool? DefaultColorIsChecked
        {
            get
            {
                bool? value = _checkOption.Value as bool?;
                // A non-bool or missing value reads as false here, while ClassicColorIsChecked
                // reads it as null, so neither view shows as checked.
                return (value.HasValue) ? !value : false;
            }
            set
            {
                // As in the partner property, only true changes anything; it stores false, so
                // ClassicColorIsChecked then reads false and this reads true.
                if (value.HasValue)
                {
                    if (value == true)
                    {
                        _checkOption.Value = false;
                        OnPropertyChanged("ClassicColorIsChecked");
                        OnPropertyChanged("DefaultColorIsChecked");
                    }
                }
            }
        }

        /// <summary>
        /// IsDashboardSmall, IsDashboardLarge and IsDashboardOff are three bool views over the
        /// single SystemEnvironment.InitialDashboardState value, and at most one of them reads true
        /// at any time.
        /// </summary>
        public bool IsDashboardSmall
        {
            get
            {
                return SystemEnvironment.InitialDashboardState == FileOptionDashboardState.Small;
            }
            set 
            {
                // Only a true assignment changes the state, so the false a radio group sends to a
                // button as it loses its check is ignored, and the partner's true decides the
                // outcome.
                if (value)
                {
                    SystemEnvironment.InitialDashboardState = FileOptionDashboardState.Small;
                    // The shell window is told right after the state is stored so that it can
                    // react to the new dashboard state.
                    NotifyDashboardSettingChanged();
                }
            }
        }


        /// <summary>
        /// Same single-state pattern as IsDashboardSmall, selecting Large.
        /// </summary>
        public bool IsDashboardLarge
        {
            get
            {
                return SystemEnvironment.InitialDashboardState == FileOptionDashboardState.Large;
            }
            set
            {
                if (value)
                {
                    SystemEnvironment.InitialDashboardState = FileOptionDashboardState.Large;
                    NotifyDashboardSettingChanged();
                }
            }
        }

        /// <summary>
        /// Same single-state pattern, selecting Off.
        /// </summary>
        public bool IsDashboardOff
        {
            get
            {
                return SystemEnvironment.InitialDashboardState == FileOptionDashboardState.Off;
            }
            set
            {
                if (value)
                {
                    SystemEnvironment.InitialDashboardState = FileOptionDashboardState.Off;
                    NotifyDashboardSettingChanged();
                }
            }
        }

        /// <summary>
        /// Forwards a dashboard change to the active shell window. It does nothing when no
        /// IShellApplication can be resolved or when the active window is not a HysysShellWindow.
        /// </summary>
        void NotifyDashboardSettingChanged()
        {
            // TryResolve returns null instead of throwing when the type cannot be resolved, which
            // the null check below relies on.
            var shell = UnityContainer.TryResolve<IShellApplication>();
            if (shell != null)
            {
                var hysysShellWindow = shell.ActiveWindow as HysysShellWindow;
                if (hysysShellWindow != null)
                {
                    hysysShellWindow.OnFileOptionForDashboardStateUpdated();
                }
            }
        }

        /// <summary>
        /// These three fields are assigned directly in CreateOptions instead of through property
        /// setters, so no notification is raised for them there.
        /// </summary>
        HysysVariable _hscFileType;
        private HysysVariable _ignoreDefaultPath;
        private HysysVariable _writeCompleteADSToFile;
        /// <summary>
        /// Unlike the other variable-backed options, this setter is public, so callers outside the
        /// class can replace the variable object.
        /// </summary>
        public HysysVariable HSCFileType 
        {
            get { return _hscFileType; }
            set 
            {
                _hscFileType = value;
                OnPropertyChanged("HSCFileType");
            }
        }

        /// <summary>
        /// The two members mirror the index order of HSCFileTypes: 0 for the HSC entry and 1 for
        /// the HSCZ entry.
        /// </summary>
        private enum FileValues : int
        {
            FILE_HSC = 0,
            FILE_HSCZ =1
        }
        /// <summary>
        /// Built fresh on each read with two entries whose positions line up with FileValues.
        /// </summary>
        public Collection<string> HSCFileTypes 
        {
            get
            {
                Collection<string> _items = new Collection<string>();
                _items.Add(HysysShellDialogsResource.Simulation_Default_File_Extension_HSC);
                _items.Add(HysysShellDialogsResource.Simulation_Default_File_Extension_HSCZ);
                return _items;
            }
        }
        /// <summary>
        /// Exposes the boolean variable as a nullable bool that defaults to true whenever the
        /// stored value is not a bool.
        /// </summary>
        public bool? IgnoreDefaultFilePath
        {
            get
            {
                var value = _ignoreDefaultPath.Value as bool?;
                // For example, a stored true or a non-bool value both read as true; only a stored
                // false reads as false.
                return value.HasValue ? value : true;
            }
            set
            {
                // Only an explicit false stores false; true and null both store true, so the
                // variable always ends up holding a bool after any assignment.
                if (value.HasValue && value == false)
                {
                    _ignoreDefaultPath.Value = false;
                }
                else
                {
                    _ignoreDefaultPath.Value = true;
                }
            }
        }

        /// <summary>
        /// Same defaulting rules as IgnoreDefaultFilePath: a missing or non-bool value reads as
        /// true, and only an explicit false is stored as false.
        /// </summary>
        public bool? WriteCompleteADSToFile
        {
            get
            {
                var value = _writeCompleteADSToFile.Value as bool?;
                return value.HasValue ? value : true;
            }
            set
            {
                if (value.HasValue && value == false)
                {
                    _writeCompleteADSToFile.Value = false;
                }
                else
                {
                    _writeCompleteADSToFile.Value = true;
                }
            }
        }

        /// <summary>
        /// The enabled flag is the inverse of SystemEnvironment.HideInContextGuidanceButtons.
        /// </summary>
        public bool IsInContextGuidanceEnabled
        {
            get { return !SystemEnvironment.HideInContextGuidanceButtons; }
            set
            {
                // Hide equal to the incoming value means the enabled state would change. For
                // example, with hide true, enabled reads false; assigning true passes this check
                // and sets hide to false.
                if (SystemEnvironment.HideInContextGuidanceButtons == value)
                {
                    // The chained assignment stores the same hide value in two places,
                    // SystemEnvironment and the application-level control settings, so both hold
                    // the same value after a change.
                    SystemEnvironment.HideInContextGuidanceButtons = BelneLia.LanroVex.MMControls.AppLevelControlSettings.Default.HideInContextGuidanceButtons = !value;
                    OnPropertyChanged("IsInContextGuidanceEnabled");
                }
            }
        }

        /// <summary>
        /// Holds the configured service URL for display; it is only set through UpdateCfsUrlRoot.
        /// </summary>
        string _cfsUrlRoot;
        public string CfsUrlRoot
        {
            get { return _cfsUrlRoot; }
            private set
            {
                // String equality keeps PropertyChanged from firing when the refreshed URL is the
                // same as before.
                if (_cfsUrlRoot != value)
                {
                    _cfsUrlRoot = value;
                    OnPropertyChanged("CfsUrlRoot");
                }
            }
        }

        /// <summary>
        /// Reads the URL from CfsClientSettings and assigns it through the guarded setter;
        /// CreateOptions calls this as its last step.
        /// </summary>
        void UpdateCfsUrlRoot()
        {
            CfsUrlRoot = CfsClientSettings.GetConfiguredServiceUrl();
        }

        /// <summary>
        /// The container goes to the base class, and the options handle is found here.
        /// CreateOptions builds every variable on Handle, so it depends on this assignment having
        /// happened first.
        /// </summary>
        public SimulationDialogViewModel(IUnityContainer container)
            : base(container)
        {
            var viewableCreator = UnityContainer.Resolve<IHysysViewableCreator>();

            // The path string names the configuration object under the root viewable; the false
            // argument is passed through to GetAttachedObject unchanged.
            IHysysViewable configurationManager = viewableCreator.GetRootViewable().GetAttachedObject("ConfigMgr.100", false);
            // The inherited Handle is the viewable handle that every variable in CreateOptions
            // targets.
            Handle = configurationManager.ViewableHandle();
        }
        /// <summary>
        /// Each step builds one variable over an ExtraData, Enum, Count or Boolean path on Handle,
        /// assigns it, and adds it to the inherited _values list. Whether a setting is boolean or
        /// integer is decided here by the variable class chosen.
        /// </summary>
        protected override void CreateOptions()
        {
            // Each setting is a HysysBooleanVariable or HysysIntegerVariable over the same Handle,
            // and the path string selects the setting.
            AllowMultipleStream = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(StreamConnect)");
            _values.Add(AllowMultipleStream);

            StopAtMaxIteartionInAdjust = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(StopAtAdjustMaxIteration)");
            _values.Add(StopAtMaxIteartionInAdjust);


            RecordNotesModifyTime = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(NotesManagerUpdateModifiedDate)");
            _values.Add(RecordNotesModifyTime);

            ViewNewStreamsOnCreate = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(StreamNewView)");
            _values.Add(ViewNewStreamsOnCreate);

            XMLFluidPackageToFile = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(SaveXMLFluidPkgToUserFile)");
            _values.Add(XMLFluidPackageToFile);

            UseInputExperts = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(UseWizards)");
            _values.Add(UseInputExperts);

            AutoAddSRU = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(AutoAddSRU)");
            _values.Add(AutoAddSRU);

            ActivateCorrelations = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(AddStdCorrSet)");
            _values.Add(ActivateCorrelations);

            ConfirmBeforeAddingCorrelations = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(ConfirmAddStdCorrSet)");
            _values.Add(ConfirmBeforeAddingCorrelations);

            DisplayTraceErrors = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(ErrorsToTrace)");
            _values.Add(DisplayTraceErrors);

            DisplayNumericalErrors = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(NumErrsToTrace)");
            _values.Add(DisplayNumericalErrors);

            PrefixErrors = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(PrefixDateTimeOnMessages)");
            _values.Add(PrefixErrors);

            IdentifyNumErrSrc = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(IdentifySourceOfNumericalErrors)");
            _values.Add(IdentifyNumErrSrc);

            AutoSave = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(EnableAutoRecover)");
            _values.Add(AutoSave);

            // Integer rather than boolean, which matches its use as an interval; AutoSave above is
            // the boolean switch.
            AutoSaveInterval = new HysysIntegerVariable(UnityContainer, Handle, "ExtraData.1.(TimeBetweenSaves)");
            _values.Add(AutoSaveInterval);

            SaveWhileIntegrating = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(RecoverWhileIntegrating)");
            _values.Add(SaveWhileIntegrating);

            CascadeBackups = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(BackupEverySave)");
            _values.Add(CascadeBackups);

            ShowTooltips = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(UseHelpBubble)");
            _values.Add(ShowTooltips);

            // The integer stored here is what SelectedUnitSetType exposes, while UnitSetTypes
            // supplies the two display strings.
            SelectedUnitSetType = new HysysIntegerVariable(UnityContainer, Handle, "ExtraData.1.(UseDefaultUnitSet)");
            _values.Add(SelectedUnitSetType);

            EuroInTooltip = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(ReportEuroSI)");
            _values.Add(EuroInTooltip);

            SIInTooltip = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(ReportSI)");
            _values.Add(SIInTooltip);

            FieldInTooltip = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(ReportField)");
            _values.Add(FieldInTooltip);

            CalculatedInTooltip = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(ReportCalcBy)");
            _values.Add(CalculatedInTooltip);

            ShowPFDFlyby = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(ReportPFDFlyBy)");
            _values.Add(ShowPFDFlyby);

            DynamicsSpecificationBackground = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(DynWizBGStreamSpecs)");
            _values.Add(DynamicsSpecificationBackground);

            DynamicsPerformChecks = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(DynWizQuickCheck)");
            _values.Add(DynamicsPerformChecks);

            DynamicsSaveSSCase = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(DynWizBGSaveSSCase)");
            _values.Add(DynamicsSaveSSCase);

            DynamicsTraceAlarms = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(TraceControllerAlarm)");
            _values.Add(DynamicsTraceAlarms);

            DynamicsIgnoreConvergenceFailures = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(DynContinueOnPFFailConverge)");
            _values.Add(DynamicsIgnoreConvergenceFailures);

            // The five diagnostic levels all use numbered "Enum." paths and are created as integer
            // variables.
            SystemDiagnosticLevel = new HysysIntegerVariable(UnityContainer, Handle, "Enum.410");
            _values.Add(SystemDiagnosticLevel);

            PropertiesDiagnosticLevel = new HysysIntegerVariable(UnityContainer, Handle, "Enum.411");
            _values.Add(PropertiesDiagnosticLevel);

            SystemHistoryDiagLevel = new HysysIntegerVariable(UnityContainer, Handle, "Enum.420");
            _values.Add(SystemHistoryDiagLevel);

            PropertiesHistoryDiagLevel = new HysysIntegerVariable(UnityContainer, Handle, "Enum.421");
            _values.Add(PropertiesHistoryDiagLevel);

            FlashHistoryDiagLevel = new HysysIntegerVariable(UnityContainer, Handle, "Enum.412");
            _values.Add(FlashHistoryDiagLevel);

            // An integer count on a "Count." path; it sits in _values alongside the others.
            HeatCurveIntervals = new HysysIntegerVariable(UnityContainer, Handle, "Count.195.(NHCvIntsVal)");
            _values.Add(HeatCurveIntervals);

            PropertyPacakgeWarning = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(ShowPropPkgWarning)");
            _values.Add(PropertyPacakgeWarning);

            BIPWarning = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(ShowChangeBIPWarning)");
            _values.Add(BIPWarning);

            // The shared variable behind the ClassicColorIsChecked and DefaultColorIsChecked pair;
            // those two properties read it, so it must exist before either is used.
            _checkOption = new HysysBooleanVariable(UnityContainer, Handle, "Boolean.169");
            _values.Add(_checkOption);

            // This and the next three variables are stored straight into their fields, bypassing
            // the property setters and their notifications, and are still added to _values.
            _zenrevikDlg = new HysysIntegerVariable(UnityContainer, Handle, "ExtraData.1.(UseExplorerDlog)");
            _values.Add(_zenrevikDlg);

            _hscFileType = new HysysIntegerVariable(UnityContainer, Handle, "ExtraData.1.(DefaultFileType)");
            _values.Add(_hscFileType);

            _ignoreDefaultPath = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(IgnoreDefaultPath)");
            _values.Add(_ignoreDefaultPath);

            _writeCompleteADSToFile = new HysysBooleanVariable(UnityContainer, Handle, "ExtraData.1.(WriteCompleteADSToFile)");
            _values.Add(_writeCompleteADSToFile);

            // Routed through the property setter, so a stored setting of 1 flips the field from
            // its initial false and writes 1 back through TurboStartHelper, while a stored 0
            // leaves the field false and writes nothing. This setting is not added to _values.
            AutoTurboStart = TurboStartHelper.GetTurboStartSetting() == 1;

            // Runs last, after every variable is created; it sets the URL shown for the service
            // configuration and raises CfsUrlRoot's notification if the value differs from null.
            UpdateCfsUrlRoot();
        }
    }
}
