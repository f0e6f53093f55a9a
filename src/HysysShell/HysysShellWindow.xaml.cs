/*
 * Holds the state of a WPF shell window that derives from CommonShellWindow and also implements
 * IDialogManager and INotifyPropertyChanged. The state is ribbon command fields, flags, host
 * session references and dependency properties. The static fields (the multi-case timer, session
 * and document references, the modal stack, help helpers) are shared by every instance of the
 * class; the rest are per window. Three dependency properties have change callbacks declared here.
 * Two of them make WPF re-query command availability, and the responsiveness text raises
 * PropertyChanged. The user32 imports and menu constants allow the system menu's Close item to be
 * greyed through its window handle.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Composite.Presentation.Commands;
using BelneLia.RensaVex.Infrastructure;
using Microsoft.Practices.Unity;
using System.Windows.Controls;
using System.Windows.Threading;
using RensaVexUnmanagedWrapper;
using System.Windows.Controls.Primitives;
using BelneLia.RensaVex.Modules.Dialogs;
using BelneLia.AspenFeedstockAssayManager.UI.Infrastructure;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Interop;
using Infragistics.Windows.Ribbon;
using System.Runtime.InteropServices;
using BelneLia.AspenFeedstockAssayManager.HysysHostWrapper;
using Ht = BelneLia.HtmlHelp.HelpIntegration;
using Belnelia.EnergyAnalysis.Integration;
using Belnelia.EnergyAnalysis.ClassLibrary;
using Belnelia.EnergyAnalysis.UserInterface.Dialogs;
using BelneLia.Visualisation.Controls.Support.Commands;
using BelneLia.Visualisation.CommonShell;
using BelneLia.ActivationDashboard.Infrastructure;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using BelneLia.ActivationDashboard.Infrastructure.Events;
using BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.Constants;
using Belnelia.EnergyAnalysis.Integration.Constants;
using Microsoft.Practices.Composite.Presentation;
using BelneLia.HtmlHelp.HelpIntegration;

namespace HysysShell
{
    public partial class HysysShellWindow : CommonShellWindow, IDialogManager, INotifyPropertyChanged
    {
        /// <summary>
        /// This timer is static and shared across instances. A DispatcherTimer raises Tick on the
        /// dispatcher of the thread that created it, so handlers run on that thread: the one that
        /// first uses the window class. SetImageStatus sets its interval and handler.
        /// </summary>
        private static System.Windows.Threading.DispatcherTimer MultiCaseCheckUpdatetimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Stays null until something assigns it, so code that reads it must allow for no
        /// contextual tab.
        /// </summary>
        private Infragistics.Windows.Ribbon.RibbonTabItem m_ContextualRibbonTabItem;

        #region Private Variables

        /// <summary>
        /// This field and the two static session and document references below are shared by every
        /// instance of the window class, not kept per window.
        /// </summary>
        private static string _selectedFont;
        private static IHysysAppSession            _IHysysAppSsn      = null;
        private string _workBookFilePath;
        private static IAfamDocument				 _IAfamSsnDoc        = null;
        
        /// <summary>
        /// UIPropertyMetadata is given no default here, so the value starts as default(bool),
        /// false, until it is set.
        /// </summary>
        public static DependencyProperty IsActiveDocumentProperty = DependencyProperty.Register("IsActiveDocument", typeof(bool), typeof(HysysShellWindow), new UIPropertyMetadata(new PropertyChangedCallback(OnIsActiveDocumentChanged)));

        /// <summary>
        /// Starts true, which is the same as the IsGlobalUpdateOkay default registered on the next
        /// line.
        /// </summary>
        private bool _finishedGlobalUpdate = true;
        /// <summary>
        /// The default is true, so commands that check this property can run until it is set false.
        /// As with any dependency property, the callback fires only when the effective value
        /// actually changes.
        /// </summary>
        public static DependencyProperty IsGlobalUpdateOkayProperty = DependencyProperty.Register("IsGlobalUpdateOkay", typeof(bool), typeof(HysysShellWindow), new FrameworkPropertyMetadata(true, new PropertyChangedCallback(OnIsGlobalUpdateOkayChanged)));
        /// <summary>
        /// Null until a timer is created; a DispatcherTimer raises Tick on the dispatcher of the
        /// thread that created it.
        /// </summary>
        private DispatcherTimer myTaskDispatchHelper = null;

        /// <summary>
        /// Static, so a single window reference is held for the whole class rather than one per
        /// instance.
        /// </summary>
        private static Window _shellWindow = null;

        /// <summary>
        /// Static, so a click recorded by one window is seen by every instance.
        /// </summary>
        private static bool _clickedOnRibbon = false;

        private bool StopNavigateToOilManager = false;

        #endregion

        private System.Windows.Controls.Primitives.StatusBarItem dofButton;

        #region Static Fields

        private DelegateCommand<object> _viewConvergenceCommand;

        /// <summary>
        /// The default text comes from a resource lookup inside a static field initializer. It is
        /// therefore read once, when the type is initialized, and every instance shares that
        /// default until the property is set.
        /// </summary>
        public static readonly DependencyProperty ResponsivenessStringProperty = DependencyProperty.Register("ResponsivenessString",
            typeof(string), typeof(HysysShellWindow), new UIPropertyMetadata(HelperMethods.GetResourceString(EAUIConstants.STRING_RESPONSIVE), new PropertyChangedCallback(ResponsivenessStrChangedCallBack)));

        /// <summary>
        /// The ribbon commands that need an active document, or a finished global update, ask
        /// again whether they can run.
        /// </summary>
        private static void OnIsActiveDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The call is global and does not use d. Every command hooked to
            // CommandManager.RequerySuggested re-evaluates CanExecute, whichever window raised the
            // change.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Runs on every change of value in either direction, true to false or false to true, and
        /// each run makes all commands re-query.
        /// </summary>
        private static void OnIsGlobalUpdateOkayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Tells the listeners of PropertyChanged (the status bar's responsiveness button) the new text.
        /// </summary>
        private static void ResponsivenessStrChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as HysysShellWindow)?.OnPropertyChanged("ResponsivenessString");
        }

        #endregion

        #region Fields

        /// <summary>
        /// Every flag in this region starts false, except where an initializer says otherwise.
        /// </summary>
        private bool _isAccessKeyMode = false;

        private bool _ClosingCase = false;
        internal bool _layoutLoaded = false;
        //flag used to stop navigation to the oil environment group if the navigation group changes because the units set changed.
        private bool _suppressNavigationGroupChangedProcess = false;
        //Add this flag to indicate whether Energy Analysis Run Setup Wizard was called by Dashboard
        private bool _isEnergyAnalysisRunExcutedByDashboard = false;
        //used to stop recursion between the navigation group selected booleanvariable changed and skinpromoted by navcontroller

        internal bool _changingGroups = false;

        //To stop recursion caused by navigation to group + solver is released + solved event + navigate to group again
        internal bool _selectedNavGroupJustChanged = false;

        /// <summary>
        /// A plain bool, so it starts false without an initializer.
        /// </summary>
        private bool bInNewDoc;

        //needed by the commonshell to serialize and deserialize ui items.
        private ShellWorkspace _simulationWorkspace;
        private ShellWorkspace _propertiesWorkspace;
        private ShellWorkspace _energyAnalysisWorkspace;
        #endregion;

        /// <summary>
        /// The volatile keyword makes each read see the latest written reference. It does not make
        /// a read followed by a write atomic, so a check-then-set on this field can still
        /// interleave with another thread.
        /// </summary>
        private volatile string _activeSolver;
        private string _activeFlowsheet;


        /// <summary>
        /// Starts false, so no integrator run is assumed when the window is built.
        /// </summary>
        private bool _integratorRunning = false;

        /// <summary>
        /// MF_BYCOMMAND (0) tells EnableMenuItem that its second argument is a command id, not a
        /// position. MF_GRAYED (1) greys that item.
        /// </summary>
        private const uint MF_BYCOMMAND = 0x0;
        private const uint MF_GRAYED = 0x1;
        /// <summary>
        /// SC_CLOSE is the window menu's Close command. Passing it with MF_BYCOMMAND | MF_GRAYED to
        /// EnableMenuItem greys Close on the menu handle returned by GetSystemMenu.
        /// </summary>
        private const uint SC_CLOSE = 0xF060;
        /// <summary>
        /// WM_SHOWWINDOW (0x18) and WM_CLOSE (0x10) are the Win32 message ids a window procedure
        /// receives when the window is shown or hidden and when it is asked to close.
        /// </summary>
        private const int WM_SHOWWINDOW = 0x18;
        private const int WM_CLOSE = 0x10;


        /// <summary>
        /// With bRevert false this returns the window menu handle that can be changed. With true it
        /// resets the menu to the default.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        /// <summary>
        /// The third argument combines MF_BYCOMMAND or a position flag with an enable state such as
        /// MF_GRAYED.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

        /// <summary>
        /// Visibility.Visible is the enum's zero value, so until it is assigned this field reads as
        /// Visible.
        /// </summary>
        private Visibility _dynamicsTabVisible;
        
        //This stack is used to keep track of the number of modal forms that are currently open in the application.
        //A modal form has been defined as a dialog that pops up and requires an action to be taken on it and cannot
        //run in the background while the application is being used.
        private static Stack<ModalHolder> _activeModalDilaog = new Stack<ModalHolder>();

        #region statics

        /// <summary>
        /// Starts false, so no modal is treated as closing until it is set.
        /// </summary>
        private bool _closingModal = false;

        private DelegateCommand<object> _showFlowsheetCommand;
        private Microsoft.Practices.Composite.Presentation.Commands.DelegateCommand<object> _closeAllForms;
        private DelegateCommand<object> _createNewUtilityCommand;
        private DelegateCommand<object> _versionCompareCommand;
        private DelegateCommand<object> _editCompoundFileCommand;

        /// <summary>
        /// Starts false, so a new window reports nothing unsaved until this is set.
        /// </summary>
        private bool _Isdirty = false;

        #endregion

        #region toolArea
        private DelegateCommand<object> _showScriptMgrCommand;
        private DelegateCommand<object> _showMacroEditorCommand;

        #region unitButtons

        /// <summary>
        /// These Hysys variables are null until assigned, so code must not read them before they
        /// are created.
        /// </summary>
        private HysysIntegerVariable _unitsSets;
        //The current UOM set.
        private HysysIntegerVariable _unitsSetsSelection;
        /// <summary>
        /// Null until a unit set name is stored.
        /// </summary>
        private string _curSelectedUnit;


        //this command was added to the unitset combobox control as we needed a way to fire off the command when the value changed in the control.
        //The result from this command still ends up in the 'solved' method to update the combo box.
        private DelegateCommand<object> _UnitSetShortcut;


        #endregion

        #region case_group
        private DelegateCommand<object> _showProcessUtilityManager;
        private DelegateCommand<object> _showAdjustManager;
        private DelegateCommand<object> _showCaseUserVaraibles;
        private DelegateCommand<object> _showFlowShtUserVaraibles;
        private DelegateCommand<object> _importCaseUserVaraibles;
        private DelegateCommand<object> _showCalculationLevels;
        private DelegateCommand<object> _showAssayProperties;
        private DelegateCommand<object> _showDefaultFluidPackage;
        private DelegateCommand<object> _showCorrelationManager;
        private DelegateCommand<object> _displayFluidPkgAssociation;
        private DelegateCommand<object> _showCaseCollaboration;
        private DelegateCommand<object> _showOnlineConnectivity;
        private DelegateCommand<object> _showManageACMLibraries;
        private DelegateCommand<object> _showCaseNotes;
        private DelegateCommand<object> _CaseNameAndTagProperties;

        private DelegateCommand<object> _showTemplateProp;

        private DelegateCommand<object> _convertToTemplate;
        #endregion
        #region Get_Resources

        private DelegateCommand<object> _ShowWhatsNewCommand;
        private DelegateCommand<object> _ShowRibbonMappingCommand;
        private DelegateCommand<object> _ShowExamplesCommand;
        private DelegateCommand<object> _ShowCDUCommand;
        private ICommand _showSupportCenterCommand;
        private ICommand _showRensaVexPageCommand;
        private ICommand _showLiveChatPageCommand;
        private ICommand _showSendToSupportCommand;
        private ICommand _showTrainingPageCommand;
        private DelegateCommand<object> _troubleShootingCommand;
        private DelegateCommand<object> _ViewUpdateReadmeCommand;
        #endregion
        #region Economics

        private DelegateCommand<object> _modelSummaryCommand;
        private string _economicsStatus;
        private DelegateCommand<object> _costOptionsCommand;

        /// <summary>
        /// The four economics flags here all start false, so economics analysis and auto-evaluate
        /// read as off for a new window.
        /// </summary>
        private bool _isEconomicsAnalysisActivated;
        private bool _isAutoEvaluateOn;
        private bool _isAutoEvaluateOnNew;
        private bool _isEconomicsAnalysisActivatedNew;
        private RelayActionCommand<object> _autoEvaluateCommand;
        private RelayActionCommand<object> _activateEconomicsCommand;
        /// <summary>
        /// Starts false, so activation is treated as not coming from partial flowsheet costing
        /// unless this is set first.
        /// </summary>
        private bool _isActivatedFromPartialFlowsheetCosting = false;// determine whether activate economics analysis from partial flowsheet costing command
        /// <summary>
        /// The overlay and agent stay null until assigned, and callers must allow for either being
        /// missing.
        /// </summary>
        private IEconomicsOverlay _economicsOverlay = null;
        private IEconomicAnalysisAgent _economicAnalysisAgent = null;
        private bool _bEconDashboardRunning = false;

        /// <summary>
        /// Icon sources stay null until loaded, so image bindings to them show nothing before then.
        /// </summary>
        private ImageSource _mappingIcon;
        private ImageSource _sizingIcon;
        private ImageSource _evaluationIcon;

        /// <summary>
        /// Static, so enabling economics analysis on one instance is seen by all of them.
        /// </summary>
        private static bool _isEconomicsAnalysisEnabled;
        private static bool _isEconomicsInvestmentAnalysisEnabled;
        #endregion

        #region EnergyAnalysis
        private DelegateCommand<object> _loadSimulationDataCommand;
        private DelegateCommand<object> _mapSimulationDataCommand;
        private DelegateCommand<object> _sizeSimulationDataCommand;
        private DelegateCommand<object> _evaluateSimulationDataCommand;
        /// <summary>
        /// Starts false, so no evaluation is treated as in progress.
        /// </summary>
        private bool _isEvaluating = false;
        private DelegateCommand<object> _viewEquipmentSummaryCommand;
        private DelegateCommand<object> _reinitScenarioCommand;
        private DelegateCommand<object> _openInvestmentAnalysisCommand;
        private DelegateCommand<object> _sendToEconomicCommand;
        #endregion
        #region Messages

        private ICommand _showMessagesCommand;

        #endregion

        /// <summary>
        /// Registered without metadata, so the default is false and no callback runs when it
        /// changes.
        /// </summary>
        public static readonly DependencyProperty HasDashboardDisplayedProperty =
            DependencyProperty.Register("HasDashboardDisplayed", typeof(bool), typeof(HysysShellWindow));

        private RelayActionCommand<object> _showDashboardCommand = null;
        private bool _closeWithNoQuestions;

        #endregion

        #region HelpMenu
        private ICommand _showOnlineDocumentationCommand;
        #endregion

        private DelegateCommand<object> _convertToRefSYSCommand;
        private DelegateCommand<object> _navigateToCommand;
        private DelegateCommand<object> _simulationsOptionsCommand;
        private DelegateCommand<object> _showMacroExplorer;
        /// <summary>
        /// Typed on string, so the execute and can-execute delegates receive the parameter as a
        /// string.
        /// </summary>
        private DelegateCommand<string> _runMacro;
        private HysysSessionMessageCommand _showEquationSummaryCommand;
        private DelegateCommand<object> _displayFluidPackageDynamicsModel;

        #region dynamicsOptions

        /// <summary>
        /// The dynamics option variables stay null until created, like the other Hysys variable
        /// fields.
        /// </summary>
        private HysysBooleanVariable _dynamicStreamSpecificationsBackground;
        private HysysBooleanVariable _dynamicQuickChecks;
        private HysysBooleanVariable _dynamicSaveSS;
        private HysysBooleanVariable _ignoreConvergenceFailures;
        private HysysBooleanVariable _traceControllerAlarm;

        #endregion

        #region assayOptions

        private HysysIntegerVariable _assayBulkProperties;
        private HysysIntegerVariable _assayDataType;
        private DelegateCommand<object> _showAssayOptions;

        #endregion
        private DelegateCommand<object> _showAspenPropertiesOptions;

        private string _inContextGuidanceId;

        #region Variables
        /// <summary>
        /// _startchord starts at 0 and _reenter starts false, because neither field has an
        /// initializer.
        /// </summary>
        private int _startchord;
        private bool _reenter;
        #endregion

        #region FluidPackageCommands

        private DelegateCommand<object> _updateCompsCommand;
        private DelegateCommand<object> _displayMethodsAssistantCommand;
        private DelegateCommand<object> _displayHypoMgrCommand;
        private DelegateCommand<object> _convertHypoCommand;
        private DelegateCommand<object> _removeDuplicatesCommand;

        #endregion

        #region FlareCommands

        private DelegateCommand<object> _showFlareAnalysis;
        private DelegateCommand<object> _showDepressuring;
        private DelegateCommand<object> _showEmissions;
        #endregion
        #region AITraining Commands

        private DelegateCommand<object> _aiTrainingCommand;

        private bool _hasAOLInstalled;
        #endregion

        #region Extensions commands

        private DelegateCommand<object> _regExtensionCommand;
        private DelegateCommand<object> _displayPVTEnvironment;

        #endregion

        #region Private Fields

        private bool _dragSupported = false;
        private DelegateCommand<object> _notImplementedCommand;
        private DelegateCommand<object> _addEACSetupCommand;
        private StartEnergyAnalysis _energyAnalysis = null;
        /// <summary>
        /// Starts true, so before any solve the solver is taken as successful.
        /// </summary>
        private bool _isSolverSuccess = true;
        private DelegateCommand<object> _startEACCommand;
        /// <summary>
        /// Starts true, so the first check treats the energy dashboard data source as changed.
        /// </summary>
        private bool _isEnergyDashboardDataSourceChanged = true;
        private DelegateCommand<object> _refreshEACCommand;
        private DelegateCommand<object> _addSavingPotentialsCommand;
        private bool _isTransfered = false;
        /// <summary>
        /// Starts at 0; any count built from it begins from zero for each window.
        /// </summary>
        private int _scenarioCounter = 0;
        private DelegateCommand<object> _addScenarioCommand;
        private DelegateCommand<object> _deleteScenarioCommand;
        private DelegateCommand<object> _compareScenairosCommand;
        private bool _disableModifyHeatExchanger = false;
        private bool _disableRetrofitOpers = false;
        private DelegateCommand<object> _addModifyXchangerCommand;
        private DelegateCommand<object> _relocateXchangerCommand;
        private bool _isScenarioNodeSelected = false;
        private DelegateCommand<object> _modifyXchangerCommand;
        /// <summary>
        /// Null until a progress window is created, so any closing or updating of it needs a null
        /// check.
        /// </summary>
        private ProcessBarWindow _progress = null;
        private DelegateCommand<object> _retrofitReportCommand;
        private DelegateCommand<object> _crossPinchCommand;
        private DelegateCommand<object> _energyAnalysisOptionCommand;
        private DelegateCommand<object> _printSetupReportCommand;
        private DelegateCommand<object> _printSetupGraphicCommand;
        #endregion
        #region userProfile

        /// <summary>
        /// Takes a string parameter, like _runMacro.
        /// </summary>
        private DelegateCommand<string> _preferencesCommand;
        /// <summary>
        /// Null until an options dialog is assigned.
        /// </summary>
        private OptionsDialog _optionsDialog;

        #endregion
        private DelegateCommand<object> _toggleLegacyEOPalette;
        private bool _legacyEOPalettenEnabled;

        #region PaletteVisibility

        private DelegateCommand<object> _showPaletteCommand;

        #endregion

        /// <summary>
        /// Static, so whether a palette is opening is shared by every instance, not kept per
        /// window.
        /// </summary>
        private static bool _openingPallete = false;
        private DelegateCommand<object> _findObject;
        private DelegateCommand<object> _aboutAppCommand;

        #region Dependency patterns
        /// <summary>
        /// Registered as attached, so it can be set on any DependencyObject, not only this window.
        /// The default is true, and OnCreatingMulticaseChanged runs when the value changes.
        /// </summary>
        public static readonly DependencyProperty NotCreatingMulticaseProjectProperty =
            DependencyProperty.RegisterAttached("NotCreatingMulticaseProject", typeof(bool), typeof(HysysShellWindow), new UIPropertyMetadata(true, new PropertyChangedCallback(OnCreatingMulticaseChanged)));

        #endregion
        #region ApplicationMenu

        private DelegateCommand<object> _multiCaseNewProjectCommand;
        /// <summary>
        /// The default is null, and no callback is registered, so a change only updates the
        /// bindings.
        /// </summary>
        public static readonly DependencyProperty MultiCaseImageProperty = DependencyProperty.Register("MultiCaseImage", typeof(ImageSource), typeof(HysysShellWindow), new UIPropertyMetadata(null));
        
        /// <summary>
        /// Static with no initializer, so it starts at 0 and is shared by all instances.
        /// </summary>
        private static int index;
        #endregion

        #region logging tools

        //Flag to let others know the app is locked for input.
        private bool _lockedForInput = false;
        private DelegateCommand<object> _showOldPreferencesCommand;
        private DelegateCommand<object> _toggleHighPrecisionLog;
        private DelegateCommand<object> _toggleTaskTracking;
        private DelegateCommand<object> _toggleLogging;

        #endregion

        #region AFAM related commands and helpers

        /// <summary>
        /// The AFAM helper references start null and stay null until assigned.
        /// </summary>
        private CRefsysAssayMgr myRefsysAssayMgr = null;
        private IHysysPropertyTableHelper myAFAMFpHelper = null;
        private IHysysObjectLinkSupport myAFAMObjLinkHelper = null;
        /// <summary>
        /// Maps three integer ids to AFAM help context values. The readonly keyword fixes the
        /// reference only, not the contents. An id that is not in the map throws
        /// KeyNotFoundException through the indexer, while TryGetValue returns false for it
        /// instead.
        /// </summary>
        private static readonly Dictionary<int, int> afamHelpIdMapper = new Dictionary<int, int>()
        {
            {   17973,   (int)AfamConstants.AFAMHelpContexts.HID_OIL_MANAGER   },
            {   26796,   (int)AfamConstants.AFAMHelpContexts.HID_BLENDED_OIL_MANAGER   },
            {   29562,   (int)AfamConstants.AFAMHelpContexts.HID_BLEND_VIEW_WINDOW   }
        };
        private DelegateCommand<object> _showAFAMPropertyLibrary;
        private DelegateCommand<object> _showAFAMComponentLibrary;
        private DelegateCommand<object> _displaySettingsCommand;
        private DelegateCommand<object> _showAFAMPropBlendingCommand;

        #endregion

        #region helpSites
        /// <summary>
        /// Both help fields are static and have no initializer, so they are null until set and then
        /// shared by all instances.
        /// </summary>
        private static BelneLia.HtmlHelp.HelpIntegration.IHtmlHelpHelper htmlHelpHelper;
        private static string uriHtmlHelpSite;
        #endregion

        #region Dashboard related
        /// <summary>
        /// The default is false, so the dashboard counts as turned on.
        /// OnIsDashboardTurnedOffPropertyChanged runs on each actual change of value.
        /// </summary>
        public static readonly DependencyProperty IsDashboardTurnedOffProperty =
           DependencyProperty.Register("IsDashboardTurnedOff", typeof(bool), typeof(HysysShellWindow),
           new UIPropertyMetadata(false, new PropertyChangedCallback(OnIsDashboardTurnedOffPropertyChanged)));

        /// <summary>
        /// Only code that holds this private key can set the value through SetValue(key, value).
        /// Calling SetValue on the public property throws InvalidOperationException. The default is
        /// false.
        /// </summary>
        private static readonly DependencyPropertyKey IsDashboardApplicablePropertyKey =
          DependencyProperty.RegisterReadOnly("IsDashboardApplicable", typeof(bool), typeof(HysysShellWindow),
          new UIPropertyMetadata(false));

        /// <summary>
        /// Exposes the read-only property so it can be read and bound to, while setting it still
        /// needs the private key.
        /// </summary>
        public static readonly DependencyProperty IsDashboardApplicableProperty = IsDashboardApplicablePropertyKey.DependencyProperty;
        /// <summary>
        /// Null until a dashboard panel is cached, so a first use cannot assume one exists.
        /// </summary>
        private DashboardPanel _cachedDashboardPanel = null;
        #endregion
    }
}
