/*
 * Hosts the main shell window: it reacts to application events, keeps a few flags about the
 * energy-analysis tree and scenarios, and raises property-change notifications so that ribbon
 * commands and visibilities bound to the window are re-evaluated. The constructor subscribes the
 * handlers, applies fonts and attaches window and ribbon handlers, so it must finish before any
 * event reaches them. Workflow-control events arrive on a background thread, so their handlers
 * queue UI work on the Dispatcher. Tree-node selection, scenario comparison and document-open
 * handling all update the same fields (_scenarioCounter, _refreshButtonVisible, _uiTreeNodekey,
 * _lastOpenedFile) before raising notifications. Window size and state changes are copied into
 * SystemEnvironment unless the window is minimized.
 */
#nullable enable
using System;
using System.ComponentModel;
using System.Windows;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using Infragistics.Windows.Ribbon;
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;
using Belnelia.EnergyAnalysis.UserInterface;
using Belnelia.EnergyAnalysis.ClassLibrary;
using BelneLia.RensaVex;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.RensaVex.Modules.ActivationDashboard;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using EAOperations = BelneLia.ActivationDashboard.Infrastructure.Contracts.EAOperations;
using System.Linq;
using Belnelia.ExchangerDesign.Infrastructure.Events;
using Belnelia.EnergyAnalysis.UserInterface.ApplicationWrapper;
using BelneLia.AspenCxs.CxsViewModel;
using Microsoft.Practices.Composite.Presentation.Commands;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace HysysShell
{
    /// <summary>
    /// Interaction logic for HysysShellWindow.xaml
    /// </summary>
    public partial class HysysShellWindow : CommonShellWindow, IDialogManager, INotifyPropertyChanged
    {
        /// <summary>
        /// SetControlsState does nothing while this is null or empty; otherwise it holds the case
        /// path last seen there, so reopening the same path skips the refresh.
        /// </summary>
        private string? _lastOpenedFile = string.Empty;
        private CustomPopup responsivePopup = new CustomPopup();
        internal string? _previousGroup = string.Empty;
        private bool _allowedInSRU = true;
        private Visibility _convertTplBtnVisible = Visibility.Collapsed;
        private Visibility _tplPropBtnVisible = Visibility.Collapsed;
        private int? _aiRibbonVisible = HysysAppConstants.EMPTY;
        private int? _canExecuteAITraining = HysysAppConstants.EMPTY;
        /// <summary>
        /// Starts true and is replaced only by UserSpecification workflow events: it becomes true
        /// only when that event's state is a boolean true.
        /// </summary>
        private bool _isUserSpecifyValueCompletely = true;
        /// <summary>
        /// Set to Collapsed when a different file is opened or the selected project has only setup,
        /// and to Visible when it is complete; each change is followed by a RefreshButtonVisible
        /// notification.
        /// </summary>
        private Visibility _refreshButtonVisible = Visibility.Collapsed;
        /// <summary>
        /// Key of the last selected tree node; its text before the first dot is used as the project
        /// name.
        /// </summary>
        private string _uiTreeNodekey = string.Empty;
        private string multicase_urlroot = "http://localhost:21021/";
        private string? htmlHelpSeltExtractor = string.Empty;


        /// <summary>
        /// UnityContainer is assigned before any resolve, and both the container and its Parent
        /// must be able to supply an IEventAggregator.
        /// </summary>
        public HysysShellWindow(IUnityContainer container)
        {
            SystemEnvironment.Logger.Log("Constructing HYSYS Shell...", Category.Info, Priority.High);

            InitializeComponent();
            Loaded += HysysShellWindow_Loaded;
            Closing += HysysShellWindow_Closing;
            UnityContainer = container;
            var eventAggregator = container.Resolve<IEventAggregator>();
            // These subscriptions use the parent container's aggregator, while ShowHelpEvent and the
            // ones further down use this container's own, on which the window publishes them. An
            // event only arrives here if it is published on the matching aggregator.
            container.Parent.Resolve<IEventAggregator>()
                .GetEvent<ActiveModeChangedEvent>()
                .Subscribe(OnActiveModeChanged);
            container.Parent.Resolve<IEventAggregator>()
                .GetEvent<UpdateUIEvent>()
                .Subscribe(OnUpdateUI);
            eventAggregator
                .GetEvent<ShowHelpEvent>()
                .Subscribe(OnShowHelp);
            container.Parent.Resolve<IEventAggregator>()
                .GetEvent<ConsoleEvent>()
                .Subscribe(OnEDRConsole);
            container.Parent.Resolve<IEventAggregator>()
                .GetEvent<EAAddNewUtilityEvent>()
                .Subscribe(OnAddNewUtility);
            container.Parent.Resolve<IEventAggregator>()
                .GetEvent<EASetDocumentDirtyEvent>()
                .Subscribe(OnEASetDocumentDirtyEvent);

            SystemEnvironment.Logger.Log("Setting up shell fonts...", Category.Info, Priority.High);
            FontFamily = new System.Windows.Media.FontFamily(SelectedFont);
            FontSize = (double)SelectedFontSize;

            this.StateChanged += HysysShellWindow_StateChanged;
            this.SizeChanged += HysysShellWindow_SizeChanged;

            // Both the delete request and the normal selection are delivered through this one
            // event; OnEACTreeNodeSelected tells them apart by the shape of the state array.
            eventAggregator.GetEvent<UITreeNodeSelectionEvent>().Subscribe(OnEACTreeNodeSelected);
            // Published on a background thread with a strong subscriber reference. Because of
            // this, OnPreControlStateChange must marshal every UI change through the Dispatcher,
            // and the window stays subscribed even if nothing else holds a reference to it.
            eventAggregator.GetEvent<WorkflowControlStateEvent>().Subscribe(
                OnPreControlStateChange,
                Microsoft.Practices.Composite.Presentation.Events.ThreadOption.BackgroundThread,
                true);
            eventAggregator.GetEvent<BelneLia.LanroVex.MMControls.CompositeEvents.UpdateDisplayEvent>()
                .Subscribe(OnUpdateDisplayEvent);
            this.xamRibbon.RibbonTabItemSelected += new EventHandler<Infragistics.Windows.Ribbon.Events.RibbonTabItemSelectedEventArgs>(xamRibbon_RibbonTabItemSelected);

            SystemEnvironment.Logger.Log("initializing Dashboard...", Category.Info, Priority.High);
            // The dashboard is initialised before the landing event is subscribed and before the
            // session flag below is read.
            InitializeDashboard();
            eventAggregator
               .GetEvent<EALandingOpenEvent>()
               .Subscribe(OnEALanding);

            // Both the global-update flags take the same value: true only when the session spec
            // value equals exactly 1, and false for any other number.
            IsGlobalUpdateOkay = _finishedGlobalUpdate = this.IAppSsn.GetSpecValueFromSession(":Boolean.178") == 1;

            SystemEnvironment.Logger.Log("HYSYS Shell constructed.", Category.Info, Priority.High);
        }

        private void OnEALanding(EALandingOpenArgs e)
        {
        }
        /// <summary>
        /// A null foreground becomes a new black brush before the base call. The background is
        /// passed through unchanged, even when it is null.
        /// </summary>
        public override void RefreshStatusText(string text, System.Windows.Media.Brush textForeground, System.Windows.Media.Brush textBackground, bool suppressUIUpdate)
        {
            if (textForeground == null)
                textForeground = new SolidColorBrush(Colors.Black);
            base.RefreshStatusText(text, textForeground, textBackground, suppressUIUpdate);
        }
        /// <summary>
        /// Runs only when a document is active and its CaseFilePath differs from the stored one.
        /// The comparison is case-sensitive, so two paths that differ only in case count as a new
        /// file. In that case the refresh button is collapsed, the path is stored and the dependent
        /// bindings are notified.
        /// </summary>
        private void SetControlsState(DocumentOpenedArgs arg)
        {
            // If no document is opened, do not refresh UI status, simply return
            if (string.IsNullOrEmpty(_lastOpenedFile))
                return;

            // If the opened file is the same, do not need to update the control status
            var app = Application as HysysApplication;
            if (app is null)
                return;
            var doc = app.ActiveDocument;
            if (doc is null)
                return;
            if (string.Compare(doc.CaseFilePath, _lastOpenedFile) == 0)
                return;

            _refreshButtonVisible = Visibility.Collapsed;

            //store current file name
            _lastOpenedFile = doc.CaseFilePath;
            OnPropertyChanged(nameof(AddSavingPotentialsButtonVisible));
            OnPropertyChanged(nameof(RefreshButtonVisible));
            OnPropertyChanged(nameof(ViewCopyIndepentlyCommand));
            OnPropertyChanged(nameof(EACCompareProjectCommand));
        }

        /// <summary>
        /// Auto-runs the analysis only when the agent is the concrete EnergyAnalysisAgent and the
        /// active HysysDocument is in Workbook mode. IsReloading is cleared before AutoRun is
        /// called.
        /// </summary>
        public void UpdateEnergyDashBoard()
        {
            var doc = (Application as HysysApplication)?.ActiveDocument as HysysDocument;

            if (!(UnityContainer.Resolve<IEnergyAnalysisAgent>() is EnergyAnalysisAgent agent) || doc is null || doc.ActiveMode != ProblemModes.Workbook)
                return;

            agent.IsReloading = false;
            agent.AutoRun();
        }

        /// <summary>
        /// Refreshes the energy dashboard results
        /// </summary>
        public void UpdateEnergyDashboardView()
        {
            // TryResolve yields null when no wrapper is registered, and in that case nothing is
            // refreshed.
            IApplicationWrapper? applicationWrapper = null;
            applicationWrapper = UnityContainer.TryResolve<IApplicationWrapper>();
            if (applicationWrapper is null)
            {
                return;
            }
            // Simulator units are synchronised before any completion is raised, so listeners see
            // results in the current units.
            applicationWrapper.SyncWithSimulatorUnits();

            if (UnityContainer.Resolve<IEnergyAnalysisAgent>() is not EnergyAnalysisAgent agent)
                return;

            // In auto-run mode the results are shown first and OptimizationComplete is raised;
            // otherwise only Analyze completion is raised, and no results are displayed here.
            if (agent.IsAutoRun())
            {
                agent.ShowDashboardResults();
                agent.RaiseAnalysisComplete(EAOperations.OptimizationComplete);
            }
            else
                agent.RaiseAnalysisComplete(EAOperations.Analyze);
        }

        /// <summary>
        /// Acts only while a dashboard screen is open: it closes that screen and reopens it through
        /// the show-dashboard command with a null parameter.
        /// </summary>
        public void ReOpenDashBoard()
        {
            var obj = ActiveDashboardScreen;
            if(obj != null)
            {
                CloseScreen(obj);
                ExecuteShowDashboardCommand(null);
            }
        }

        /// <summary>
        /// Resets the energy and economic dashboards independently; the null-conditional calls skip
        /// any agent that resolves to null.
        /// </summary>
        public void ResetDashboard()
        {
            var energyAgent = UnityContainer.Resolve<IEnergyAnalysisAgent>();
            energyAgent?.ResetDashboard();
            var economicAgent = UnityContainer.Resolve<IEconomicAnalysisAgent>();
            economicAgent?.ResetDashboard();
        }

        /// <summary>
        /// SavedWindowSize therefore always holds the last non-minimized ActualWidth and
        /// ActualHeight, which a restore can reuse.
        /// </summary>
        private void HysysShellWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.WindowState == WindowState.Minimized)
            { 
                // Do not store change as we are minimizing
            }
            else
            {
                SystemEnvironment.SavedWindowSize = new Size(ActualWidth, ActualHeight);
            }
        }

        /// <summary>
        /// Only Normal and Maximized are ever written to SavedWindowState.
        /// </summary>
        private void HysysShellWindow_StateChanged(object? sender, EventArgs e)
        {
            if (this.WindowState == WindowState.Minimized)
            {
                // Do not store change as we are minimizing
            }
            else
            {
                SystemEnvironment.SavedWindowState = this.WindowState;
            }
        }


        /// <summary>
        /// Sets the status properties directly instead of going through RefreshStatusText. The
        /// foreground is always black and the background defaults to white. Updated turns it light
        /// green, ExceptionDetected turns it red, and any other level keeps it white.
        /// </summary>
        private void OnUpdateUI(WindowStatusArgs e)
        {
            StatusText = StatusTextPrefix + e.StatusText;

            Brush background = new SolidColorBrush(System.Windows.Media.Colors.White);
            Brush foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            switch (e.StatusLevel)
            {
                case Belnelia.EnergyAnalysis.UserInterface.StatusLevel.Updated:
                    background = System.Windows.Media.Brushes.LightGreen;
                    break;
                case Belnelia.EnergyAnalysis.UserInterface.StatusLevel.ExceptionDetected:
                    background = System.Windows.Media.Brushes.Red;
                    break;
                default:
                    break;
            }
            StatusTextBackground = background;
            StatusTextForeground = foreground;

        }

        /// <summary>
        /// Returns to the simulation before opening the utility manager, so the manager opens over
        /// the simulation view.
        /// </summary>
        private void OnAddNewUtility(EAAddNewUtilityArgs e)
        {
            returnSimulation();
            this.ExecuteShowProcessUtilityManager(null);
        }

        /// <summary>
        /// Update system status information
        /// </summary>
        /// <param name="strSysStatus"></param>
        public void UpdateSysStatus(String strSysStatus)
        {
            // The prefixed text is refreshed only when it differs from the current status, so
            // repeated identical updates cause no redraw.
            var str = StatusTextPrefix + strSysStatus;
            if (base.StatusText != str)
                base.RefreshStatusText(str);
        }

        /// <summary>
        /// Tracks at most one contextual tab. Selecting any other tab deselects the tracked one. A
        /// newly selected tab inside a contextual group becomes the tracked tab. Example: with
        /// contextual tab A tracked, choosing a plain tab with a previous selection sets
        /// A.IsSelected to false and clears the tracking.
        /// </summary>
        private void xamRibbon_RibbonTabItemSelected(object? sender, Infragistics.Windows.Ribbon.Events.RibbonTabItemSelectedEventArgs e)
        {
            if (e.NewSelectedRibbonTabItem != null)
            {
                if (this.m_ContextualRibbonTabItem != null && e.NewSelectedRibbonTabItem != m_ContextualRibbonTabItem)
                {
                    this.m_ContextualRibbonTabItem.IsSelected = false;
                }
                if (e.NewSelectedRibbonTabItem.ContextualTabGroup != null)
                {
                    this.m_ContextualRibbonTabItem = e.NewSelectedRibbonTabItem;
                }
                else if (e.PreviousSelectedRibbonTabItem != null)
                {
                    this.m_ContextualRibbonTabItem = null;
                }
            }
        }

        /// <summary>
        /// Runs on a background thread. Every case that touches UI or bindings is queued on the
        /// Dispatcher, and unknown control types are ignored.
        /// </summary>
        private void OnPreControlStateChange(WorkflowControlStateArgs e)
        {
            switch (e.ControlType)
            {
                case WorkflowControl.StatusReport:
                case WorkflowControl.ProgressCommand:
                    // A null state or the text "close" in any case closes the progress display;
                    // any other state object is passed to ShowProcessProgress.
                    if (e.State == null || string.Compare("close", e.State as string, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        this.Dispatcher.BeginInvoke(
                            new Action(() =>
                            {
                                this.CloseProcessProgress();
                            }));
                    }
                    else
                    {
                        this.Dispatcher.BeginInvoke(
                            new Action(() =>
                            {
                                this.ShowProcessProgress(e.State);
                            }));
                    }
                    return;

                case WorkflowControl.UserSpecification:
                    this.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            // A null state counts as false; only a boolean true marks the user
                            // specification as complete.
                            _isUserSpecifyValueCompletely = e.State != null && (bool)e.State;
                            this.OnPropertyChanged(nameof(AddSavingPotentialsButtonVisible));
                            this.OnPropertyChanged(nameof(RefreshButtonVisible));
                            this.OnPropertyChanged(nameof(StartEACCommand));
                            this.OnPropertyChanged(nameof(EACAddSetupCommand));
                        }));
                    return;

                // Expects an object array with at least two entries whose second entry's text ends
                // in "ScenarioNumber:" followed by an integer. Example: "...ScenarioNumber:-1"
                // lowers _scenarioCounter by 1. If there is no match, Groups[1] is empty, TryParse
                // fails and nothing changes.
                case WorkflowControl.CompareScenarios:
                    var state = e.State as object[];
#pragma warning disable CS8604 // Possible null reference argument for parameter 'input' in 'Match Regex.Match(string input)'.
                    if (state == null || state.Length < 2 || state[1] == null)
                        return;
                    var sregex = new System.Text.RegularExpressions.Regex(@"ScenarioNumber:(-?\d+)$");
                    if (!int.TryParse(sregex.Match(state[1].ToString()).Groups[1].Value, out var intResult))
                        return;
#pragma warning restore CS8604 // Possible null reference argument for parameter 'input' in 'Match Regex.Match(string input)'.

                    // The counter is updated on the background thread itself; only the command
                    // notifications are marshalled to the UI thread.
                    _scenarioCounter += intResult;
                    this.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            this.OnPropertyChanged(nameof(RemoveScenarioCommand));
                            this.OnPropertyChanged(nameof(CompareScenariosCommand));
                        }));
                    return;

                case WorkflowControl.hightlightRibbonButtonOff:
                    // Unlike the other cases, this one uses the synchronous Invoke, so the
                    // publishing thread waits until the ribbon chrome has been updated.
                    this.Dispatcher.Invoke(new Action<object>(UpdateEnergyAnalysisRibbonButtonState), e.State);
                    break;

                default:
                    return;
            }
        }

        /// <summary>
        /// Check whether HXNet is loaded
        /// </summary>
        private bool _isLoadedReadyForHXNet
        {
            // Checks run in a fixed order. A closing case gives false, and the latched
            // _isTransfered flag gives true. After that an active document and the installed
            // helper are required. If the case has no sibling .xml file the result is true without
            // latching. If the .xml exists, a .hch sibling is also required, and only then is
            // _isTransfered latched. Example: for plant.hsc it looks for plant.xml and plant.hch.
            get
            {
                if (ClosingCase)
                    return false;
                if (_isTransfered)
                    return true;

                var app = this.Application as HysysApplication;
                if (app is null)
                    return false;
                var doc = app.ActiveDocument;
                if (doc is null)
                    return false;
                //Check whether EnergyAnalysis activexdll is installed or not. If not installed, EA related ribbion tool button won't be displayed
                RensaVexUnmanagedWrapper.EnergyAnalysisHelp energyAnalysisHelp = new RensaVexUnmanagedWrapper.EnergyAnalysisHelp();
                if (!energyAnalysisHelp.IsInstalled())
                {
                    return false;
                }

                // ChangeExtension swaps only the extension, so the sibling files are looked for in
                // the case file's folder under the same base name.
                var xmlFile = Path.ChangeExtension(doc.CaseFilePath, "xml");
                if (!File.Exists(xmlFile))
                    return true;

                var hchFile = Path.ChangeExtension(doc.CaseFilePath, "hch");
                if (!File.Exists(hchFile))
                    return false;
                if (!_isTransfered)
                {
                    _isTransfered = true;
                }
                return true;
            }
        }

        /// <summary>
        /// The argument must be a string array with at least two non-empty entries. Entry 0 selects
        /// the button or buttons, case-insensitively; unknown names do nothing. Entry 1 equal to
        /// "light", ignoring case, presses the chrome, and any other value releases it.
        /// </summary>
        private void UpdateEnergyAnalysisRibbonButtonState(object? arg)
        {
            string?[]? argArray = arg as string[];
            if (argArray == null || argArray.Length < 2 || string.IsNullOrEmpty(argArray[0]) || string.IsNullOrEmpty(argArray[1]))
            {
                return;
            }

            // Get the chrome of the button
            // the current chrome cannot change its appearance, so we change the chrome of button to make it animate
            Func<Control?, RibbonButtonChrome?> getButtonChrome = control =>
            {
                // Missing or disabled buttons return no chrome and are skipped below, so they are
                // never highlighted.
                if (control == null || !control.IsEnabled)
                {
                    return null;
                }

                // FindName looks up the template part named "chrome"; if the template lacks it, or
                // it is not a RibbonButtonChrome, the result is null.
                return control.Template.FindName("chrome", control) as RibbonButtonChrome;
            };

            RibbonButtonChrome?[]? buttonChromeArray = null;
            switch (argArray[0].ToLower())
            {
                case "setup":
                    buttonChromeArray = new[] { getButtonChrome(EnergyAnalysisSetupButton) };
                    break;
                case "analyze":
                    // "analyze" drives two buttons at once, Analyze and Refresh, and both end up
                    // in the same pressed state.
                    buttonChromeArray = new[] { getButtonChrome(EnergyAnalysisAnalyzeButton), getButtonChrome(EnergyAnalysisRefreshButton) };
                    break;
                case "addscenario":
                    buttonChromeArray = new[] { getButtonChrome(EnergyAnalysisAddScenarioButton) };
                    break;
                case "comparescenarios":
                    buttonChromeArray = new[] { getButtonChrome(EnergyAnalysisCompareScenariosButton) };
                    break;
                case "modifyhx":
                    buttonChromeArray = new[] { getButtonChrome(EnergyAnalysisModifyHXButton) };
                    break;
                case "addhx":
                    buttonChromeArray = new[] { getButtonChrome(EnergyAnalysisAddHXButton) };
                    break;
                case "relocatehx":
                    buttonChromeArray = new[] { getButtonChrome(EnergyAnalysisRelocateHXButton) };
                    break;
            }

            if (buttonChromeArray != null)
            {
                foreach (var buttonChrome in buttonChromeArray)
                {
                    if (buttonChrome != null)
                    {
                        // Example: {"analyze","Light"} presses both the Analyze and Refresh
                        // chrome, and {"analyze","dark"} releases both.
                        buttonChrome.IsPressed = 0 == string.Compare("light", argArray[1], true);
                    }
                }
            }
        }

        private void OnEACTreeNodeSelected(UITreeNodeSelectionArgs e)
        {
            // When deleting a node, we need to do something here to update UI
            // like disabling ribbon button, otherwise something bad will happen
            // So tree node selection event was extended to be shared with deleting
            // tree node request from UI
            if (e.State is object[] && (e.State as object[])?.Length > 1)
            {
                // Delete protocol: entry 0 is true, entry 1 is OperationEnum.Delete and entry 2 is
                // the node text passed on, with null sent as empty. An optional ManualResetEvent
                // at entry 4 is set afterwards so a waiting publisher can continue. Delete
                // requests then return without the normal selection handling.
                var st = e.State as object[];
                if (st[0] is bool && (bool)st[0] && st.Length > 2 && st[1] is OperationEnum && ((OperationEnum)st[1]) == OperationEnum.Delete)
                {
                    OnDeletingEnergyAnalysisNode(e.NodeKey, (st[2] ?? string.Empty).ToString());

                    if (st.Length > 4 && st[4] is ManualResetEvent)
                        (st[4] as ManualResetEvent).Set();

                    return;
                }
            }

            // Any key containing "Scenario" marks a scenario node; this flag decides the
            // notifications raised at the end when no state array is given.
            _uiTreeNodekey = e.NodeKey;
            _isScenarioNodeSelected = e.NodeKey.IndexOf("Scenario") >= 0;

            if (!string.IsNullOrEmpty(_uiTreeNodekey))
            {
                // Only keys with a dot are processed here; example: "ProjA.Scenario 1" looks up
                // "ProjA".
                var strArr = _uiTreeNodekey.Split('.');
                if(strArr.Length > 1)
                {
                    var EACtreeNodeRibbonInfo = EACFormFactory.GetEACRibbonInfo(strArr[0]);
                    if(null != EACtreeNodeRibbonInfo)
                    {
                        // The scenario count is copied from the ribbon info for every status,
                        // including Neither, which otherwise changes nothing and raises no
                        // notification.
                        this._scenarioCounter = EACtreeNodeRibbonInfo.ScenarioCount;
                        switch (EACtreeNodeRibbonInfo.Status)
                        {
                            case EACFormFactory.EACTreeNodeRibbonStatus.Neither:
                                break;
                            // OnlySetup collapses the refresh button and also notifies
                            // StartEACCommand, which the Complete case does not.
                            case EACFormFactory.EACTreeNodeRibbonStatus.OnlySetup:
                                this._refreshButtonVisible = Visibility.Collapsed;
                                this._scenarioCounter = EACtreeNodeRibbonInfo.ScenarioCount;
                                this.OnPropertyChanged(nameof(AddSavingPotentialsButtonVisible));
                                this.OnPropertyChanged(nameof(EACAddSetupCommand));
                                this.OnPropertyChanged(nameof(StartEACCommand));
                                this.OnPropertyChanged(nameof(RefreshButtonVisible));
                                this.OnPropertyChanged(nameof(AddScenarioCommand));
                                this.OnPropertyChanged(nameof(EACAddProjectCommand));
                                this.OnPropertyChanged(nameof(AddSavingPotentialsCommand));
                                this.OnPropertyChanged(nameof(ViewCopyIndepentlyCommand));
                                this.OnPropertyChanged(nameof(EACRemoveProjectCommand));
                                this.OnPropertyChanged(nameof(EACCompareProjectCommand));
                                this.OnPropertyChanged(nameof(CompareScenariosCommand));
                                break;
                            case EACFormFactory.EACTreeNodeRibbonStatus.Complete:
                                this._refreshButtonVisible = Visibility.Visible;
                                this._scenarioCounter = EACtreeNodeRibbonInfo.ScenarioCount;
                                this.OnPropertyChanged(nameof(AddSavingPotentialsButtonVisible));
                                this.OnPropertyChanged(nameof(EACAddSetupCommand));
                                this.OnPropertyChanged(nameof(RefreshButtonVisible));
                                this.OnPropertyChanged(nameof(AddScenarioCommand));
                                this.OnPropertyChanged(nameof(EACAddProjectCommand));
                                this.OnPropertyChanged(nameof(AddSavingPotentialsCommand));
                                this.OnPropertyChanged(nameof(ViewCopyIndepentlyCommand));
                                this.OnPropertyChanged(nameof(EACRemoveProjectCommand));
                                this.OnPropertyChanged(nameof(EACCompareProjectCommand));
                                this.OnPropertyChanged(nameof(CompareScenariosCommand));
                                break;
                        }
                    }

                    // The current project is updated for any dotted key, even when no ribbon info
                    // was found.
                    var currProject = Container.Resolve<HYSYSParameters>();

                    EnergyAnalysisInstance.UpdateCurProject(currProject.SimulatorName, strArr[0]);
                }
            }

            // IndexOf must be greater than zero, so a key that starts with "Saving Potentials"
            // does not match. The refresh button is visible unless the project has only setup; if
            // no info is found it keeps its previous value. EACRefreshCommand is also notified
            // here.
            if (e.NodeKey.IndexOf("Saving Potentials") > 0)
            {
                var strArr = this._uiTreeNodekey.Split('.');
                if(strArr.Length > 1)
                {
                    var EAtreeNodeRibbonInfo = EACFormFactory.GetEACRibbonInfo(strArr[0]);
                    if(null != EAtreeNodeRibbonInfo)
                    {
                        if(EAtreeNodeRibbonInfo.Status == EACFormFactory.EACTreeNodeRibbonStatus.OnlySetup)
                        {
                            this._refreshButtonVisible = Visibility.Collapsed;
                        }
                        else
                        {
                            this._refreshButtonVisible = Visibility.Visible;
                        }
                    }
                }

                this.OnPropertyChanged(nameof(AddSavingPotentialsButtonVisible));
                this.OnPropertyChanged(nameof(EACAddSetupCommand));
                this.OnPropertyChanged(nameof(RefreshButtonVisible));
                this.OnPropertyChanged(nameof(AddScenarioCommand));
                this.OnPropertyChanged(nameof(EACAddProjectCommand));
                this.OnPropertyChanged(nameof(AddSavingPotentialsCommand));
                this.OnPropertyChanged(nameof(EACRefreshCommand));
                this.OnPropertyChanged(nameof(ViewCopyIndepentlyCommand));
                this.OnPropertyChanged(nameof(EACRemoveProjectCommand));
                this.OnPropertyChanged(nameof(EACCompareProjectCommand));
                this.OnPropertyChanged(nameof(CompareScenariosCommand));
            }

            // A second state shape: exactly two entries, with entry 1 reading "Delete" in any
            // case, lowers the scenario counter. Exactly four entries with a FormCategory and a
            // bool update the heat-exchanger flag and, if entry 3 is also a bool, the retrofit
            // flag. Arrays of any other length change nothing here.
            if (e.State is object[] && ((object[])e.State).Length >= 2)
            {
                object[] _state = (object[])e.State;
                if (_state.Length == 2 && _state[1].ToString().Equals(OperationEnum.Delete.ToString(), StringComparison.CurrentCultureIgnoreCase))
                {
                    _scenarioCounter --;
                    this.OnPropertyChanged(nameof(CompareScenariosCommand));
                }
                else if(_state.Length == 4 && _state[1] is FormCategory && _state[2] is bool)
                {
                    this._disableModifyHeatExchanger = (bool)_state[2];
                    if(_state[3] is bool)
                    {
                        this._disableRetrofitOpers = (bool)_state[3];
                    }
                    this.OnPropertyChanged(nameof(AddSavingPotentialsButtonVisible));
                    this.OnPropertyChanged(nameof(EACAddSetupCommand));
                    this.OnPropertyChanged(nameof(RefreshButtonVisible));
                    this.OnPropertyChanged(nameof(AddScenarioCommand));
                    this.OnPropertyChanged(nameof(EACAddProjectCommand));
                    this.OnPropertyChanged(nameof(AddSavingPotentialsCommand));
                    this.OnPropertyChanged(nameof(EACRefreshCommand));
                    this.OnPropertyChanged(nameof(ViewCopyIndepentlyCommand));
                    this.OnPropertyChanged(nameof(EACRemoveProjectCommand));
                    this.OnPropertyChanged(nameof(EACCompareProjectCommand));
                    this.OnPropertyChanged(nameof(CompareScenariosCommand));
                }
            }
            else
            {
                // Without a state array of two or more entries, only a selected scenario node
                // refreshes the scenario and setup commands.
                if(_isScenarioNodeSelected)
                {
                    this.OnPropertyChanged(nameof(RemoveScenarioCommand));
                    this.OnPropertyChanged(nameof(CompareScenariosCommand));
                    this.OnPropertyChanged(nameof(EACAddSetupCommand));
                }
            }
            
            // Reached by every selection, though not by delete requests, which return earlier.
            RefreshEACRetrofitButtonsStatus();
        }

    }
}
