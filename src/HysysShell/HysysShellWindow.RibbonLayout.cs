/*
 * Builds the shell window's ribbon in code and supports it with command, help, toolbar lookup and
 * dashboard logic. InitializeComponent hooks drag and drop, binds the window's routed commands,
 * puts a dock manager in the content host, and then builds the application menu and nine tabs
 * through the Build methods. Every ribbon tool goes through Tool, which gives it an Id, a caption
 * derived from that Id and a command. A string command becomes a binding on this window, attached
 * when the window loads, with the "DisableMe" resource as fallback.
 * GetQATToolPlaceholderFromToolId searches menus and off-ribbon tools recursively by Id. The
 * dashboard panel follows IsDashboardTurnedOff and the file option for its initial state.
 */
namespace HysysShell
{
    #region Namespace imports
    using System;
    using System.Collections;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Threading;

    using Microsoft.Win32;

    using Infragistics.Windows.Ribbon;
    using Infragistics.Windows.DockManager;

    using Microsoft.Practices.Unity;

    using BelneLia.Visualisation.CommonShell;

    using BelneLia.RensaVex;
    using BelneLia.RensaVex.Infrastructure;

    using BelneLia.ActivationDashboard.Infrastructure;

    using HysysShell.Infrastructure;
    using HysysShell.Infrastructure.RibbonControls;
    using BelneLia.RensaVex.Modules.HysysApplication;
    using BelneLia.AspenFeedstockAssayManager.UI.Infrastructure;
    #endregion

    /// <summary>
    /// The main application window.
    /// </summary>
    public partial class HysysShellWindow : CommonShellWindow, IDialogManager
    {

        /// <summary>
        /// A pair of integer coordinates, x then y, filled by the constructor in that order.
        /// </summary>
        public struct POINT
        {
            public int x;
            public int y;

            public POINT(int x, int y)
            {
                this.x = x; this.y = y;
            }
        }

        /// <summary>
        /// Holds a modal window together with the members that support resize mode.
        /// </summary>
        internal class ModalHolder
        {
            public Window Window { get; set; }
            public long Viewable { get; set; }
            public string EDRForm { get; set; }
            public DispatcherTimer Timer { get; set; }
            public ModalResizeMode ResizeMode { get; set; }
        }

        #region Commands
        /// <summary>
        /// Each routed command is owned by HysysShellWindow, and InitializeCommandBindings binds
        /// every one of them to a handler on this window. AddRoutedTools drops a leading "Display"
        /// from the command name to get the tool Id, so "DisplayIntegrator" becomes the tool
        /// "Integrator".
        /// </summary>
        public static readonly RoutedCommand DisplayIntegratorCommand = new RoutedCommand("DisplayIntegrator", typeof(HysysShellWindow));
        public static readonly RoutedCommand DisplayEventSchedulerCommand = new RoutedCommand("DisplayEventScheduler", typeof(HysysShellWindow));
        public static readonly RoutedCommand DisplayOptimizerCommand = new RoutedCommand("DisplayOptimizer", typeof(HysysShellWindow));
        public static readonly RoutedCommand DisplayMainPropertiesCommand = new RoutedCommand("DisplayMainProperties", typeof(HysysShellWindow));
        public static readonly RoutedCommand DisplayNotesManagerCommand = new RoutedCommand("DisplayNotesManager", typeof(HysysShellWindow));
        public static readonly RoutedCommand DisplayFacePlatesCommand = new RoutedCommand("DisplayFacePlates", typeof(HysysShellWindow));
        public static readonly RoutedCommand FindObjectCommand = new RoutedCommand("FindObject", typeof(HysysShellWindow));
        public static readonly RoutedCommand DisplayDynamicsAssistantCommand = new RoutedCommand("DisplayDynamicsAssistant", typeof(HysysShellWindow));
        public static readonly RoutedCommand DisplayPFDsCommand = new RoutedCommand("DisplayPFDs", typeof(HysysShellWindow));
        public static readonly RoutedCommand DisplayReportManagerCommand = new RoutedCommand("DisplayReportManager", typeof(HysysShellWindow));
        public static readonly RoutedCommand DisplayWorkbooksCommand = new RoutedCommand("DisplayWorkbooks", typeof(HysysShellWindow));
        public static readonly RoutedCommand DisplayStripChartsCommand = new RoutedCommand("DisplayStripCharts", typeof(HysysShellWindow));
        public static readonly RoutedCommand DisplayInputSummaryCommand = new RoutedCommand("DisplayInputSummary", typeof(HysysShellWindow));
        public static readonly RoutedCommand DisplaySnapshotManagerCommand = new RoutedCommand("DisplaySnapshotManager", typeof(HysysShellWindow));
        public static readonly RoutedCommand DisplayControlManagerCommand = new RoutedCommand("DisplayControlManager", typeof(HysysShellWindow));
        public static readonly RoutedCommand DisplayFlowsheetSummaryCommand = new RoutedCommand("DisplayFlowsheetSummary", typeof(HysysShellWindow));
        public static readonly RoutedCommand DynamicInitializationCommand = new RoutedCommand("DynamicInitialization", typeof(HysysShellWindow));
        public static readonly RoutedCommand DynamicProfilingToolCommand = new RoutedCommand("DynamicProfilingTool", typeof(HysysShellWindow));
        public static readonly RoutedCommand DisplayDCSCommand = new RoutedCommand("DisplayDCS", typeof(HysysShellWindow));
        public static readonly RoutedCommand PressureReliefCommand = new RoutedCommand("PressureRelief", typeof(HysysShellWindow));
        public static readonly RoutedCommand AddTraySizingUtilityCommand = new RoutedCommand("AddTraySizingUtility", typeof(HysysShellWindow));
        public static readonly RoutedCommand DynamicTuningCommand = new RoutedCommand("DynamicTuning", typeof(HysysShellWindow));
        public static readonly RoutedCommand DataBookVariablesCommand = new RoutedCommand("DataBookVariables", typeof(HysysShellWindow));
        #endregion

        #region Layout
        // The elements InitializeComponent builds; the rest of the window reaches them through these fields.
        internal HysysShellWindow hysysShellWindow;
        /// <summary>
        /// Each of these fields is assigned while InitializeComponent runs the Build methods, so
        /// reading one before that gives null. Tools and groups that no other code needs stay as
        /// locals inside the Build methods.
        /// </summary>
        internal CommonShellContentHost shellContentHost;
        internal XamRibbon xamRibbon;
        internal ApplicationMenu2010 menuFile;
        internal ApplicationMenu2010Item FileNew, FileOpen, FileSave, FileSaveAs, menuCases, tools;
        internal Grid gridNew, gridOpen, gridExport, menuActivateContent, _gridTool, _gridPrint;
        /// <summary>
        /// Each tab field matches the Name passed to Named; Get_Resources is the tab whose header
        /// reads "Resources".
        /// </summary>
        internal RibbonTabItem Home, Properties, EnergyAnalysisHome, Economics, Dynamics, View, Customize, Get_Resources, Equation_Oriented;
        internal RibbonGroup grpUnits, grpSimulation, GrpRun, grpAITraing, grpDynFSRun, grpDynFSModel, grpDynFSTools, grpDynFSHierarchy, Flowsheet, grpTools, RGAspenONEExchange;
        internal MenuTool QuickAccessCaseSelection, menuWorkbooks, menuMacros;
        internal ComboEditorTool comboUnitSet, dynFSScenarioCombo, comboRunMode, comboObjective, comboPFD;
        internal RadioButtonTool holdingButton;
        internal ToggleButtonTool toggleDashboard, buttonViewDynamics;
        internal CheckBoxTool chkEconomicsActive;
        internal LabelToolWithFixedImageSize ltMapping, ltSizing, ltEvaluation;
        /// <summary>
        /// Buttons held here are the ones given both a Name and a field; the remaining tools of
        /// each tab are locals inside their Build method.
        /// </summary>
        internal ButtonTool workbooksDummyChild, macrosDummyChild, newMultiCaseProject, buttonViewFlowsheet,
            EnergyAnalysisSetupButton, EnergyAnalysisAnalyzeButton, EnergyAnalysisRefreshButton, EnergyAnalysisAddScenarioButton,
            EnergyAnalysisCompareScenariosButton, EnergyAnalysisModifyHXButton, EnergyAnalysisRelocateHXButton, EnergyAnalysisAddHXButton,
            buttonWhatsNew, buttonRibbonMapping, buttonSupport, buttonReadme, buttonRensaVexHomePage, buttonLiveChat,
            buttonSendToSupport, buttonTraining, ButtonDocumentation, buttonTroubleshooting;

        /// <summary>
        /// Builds the window layout: drag and drop, command bindings, the ribbon with its
        /// application menu and tabs, and the content host.
        /// </summary>
        public void InitializeComponent()
        {
            hysysShellWindow = this;
            AllowDrop = true;
            Drop += OnDrop;
            DragEnter += OnDragEnter;
            DragOver += OnDragOver;
            DragLeave += OnDragLeave;

            InitializeCommandBindings();

            shellContentHost = new CommonShellContentHost();
            shellContentHost.Name = "shellContentHost";
            // The dock manager shows the screens; Loaded binds Undo on it.
            shellContentHost.Content = ScreenManager = new XamDockManager();

            // Read by FindResource: the fallback command that keeps an unbound tool disabled, and
            // the style of the dialogs the window shows for the model manager.
            Resources.Add("DisableMe", new DisableCommandFallback());
            Resources.Add("MMDialogStyle", new Style(typeof(Window)));

            xamRibbon = Named(new XamRibbon(), "xamRibbon");
            xamRibbon.ApplicationMenu2010 = BuildApplicationMenu();

            QuickAccessCaseSelection = Tool(Named(new MenuTool(), "QuickAccessCaseSelection"), "QuickAccessCaseSelection", null);
            xamRibbon.QuickAccessToolbar.Items.Add(QuickAccessCaseSelection);

            xamRibbon.Tabs.Add(BuildHomeTab());
            xamRibbon.Tabs.Add(BuildPropertiesTab());
            xamRibbon.Tabs.Add(BuildEnergyAnalysisTab());
            xamRibbon.Tabs.Add(BuildEconomicsTab());
            xamRibbon.Tabs.Add(BuildDynamicsTab());
            xamRibbon.Tabs.Add(BuildViewTab());
            xamRibbon.Tabs.Add(BuildCustomizeTab());
            xamRibbon.Tabs.Add(BuildResourcesTab());
            xamRibbon.Tabs.Add(BuildEquationOrientedTab());

            // The ribbon window content host carries the ribbon, the screens and the status bar
            // that BuildStatusBarAddIns fills on Loaded.
            Content = new RibbonWindowContentHost { Ribbon = xamRibbon, StatusBar = new System.Windows.Controls.Primitives.StatusBar(), Content = shellContentHost };
        }

        /// <summary>
        /// Bindings sit on the window, so a routed command raised by any ribbon tool inside it
        /// bubbles up to these handlers. A binding that has an Executed handler but no CanExecute
        /// handler reports the command as executable whenever it reaches the window.
        /// </summary>
        private void InitializeCommandBindings()
        {
            // The Exit item of the application menu sends ApplicationCommands.Close, which lands
            // here.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, CloseCommand_Executed));
            CommandBindings.Add(new CommandBinding(DisplayIntegratorCommand, ExecuteDisplayIntegrator));
            CommandBindings.Add(new CommandBinding(DisplayEventSchedulerCommand, ExecuteDisplayEventScheduler));
            CommandBindings.Add(new CommandBinding(DisplayOptimizerCommand, ExecuteDisplayOptimizer));
            CommandBindings.Add(new CommandBinding(DisplayMainPropertiesCommand, ExecuteDisplayMainProperties));
            CommandBindings.Add(new CommandBinding(DisplayNotesManagerCommand, ExecuteDisplayNotesManager));
            CommandBindings.Add(new CommandBinding(DisplayFacePlatesCommand, ExecuteDisplayFacePlates));
            CommandBindings.Add(new CommandBinding(FindObjectCommand, ExecuteFindObject));
            CommandBindings.Add(new CommandBinding(DisplayDynamicsAssistantCommand, ExecuteDisplayDynamicsAssistant));
            CommandBindings.Add(new CommandBinding(DisplayPFDsCommand, ExecuteDisplayPFDs));
            CommandBindings.Add(new CommandBinding(DisplayReportManagerCommand, ExecuteDisplayReportManager));
            CommandBindings.Add(new CommandBinding(DisplayWorkbooksCommand, ExecuteDisplayWorkbooks));
            CommandBindings.Add(new CommandBinding(DisplayStripChartsCommand, ExecuteDisplayStripCharts));
            // This is the one binding with a CanExecute handler, so the Input Summary tool in the
            // View tab can be disabled while the other routed tools stay enabled.
            CommandBindings.Add(new CommandBinding(DisplayInputSummaryCommand, ExecuteDisplayInputSummary, CanExecuteDisplayInputSummary));
            CommandBindings.Add(new CommandBinding(DisplaySnapshotManagerCommand, ExecuteDisplaySnapshotManager));
            CommandBindings.Add(new CommandBinding(DisplayControlManagerCommand, ExecuteDisplayControlManager));
            CommandBindings.Add(new CommandBinding(DisplayFlowsheetSummaryCommand, ExecuteDisplayFlowsheetSummary));
            CommandBindings.Add(new CommandBinding(DynamicInitializationCommand, ExecuteDynamicInitialization));
            CommandBindings.Add(new CommandBinding(DynamicProfilingToolCommand, ExecuteDynamicProfilingTool));
            CommandBindings.Add(new CommandBinding(DisplayDCSCommand, ExecuteDisplayDCS));
            // Help is raised by the Help button that BuildResourcesTab adds to the Support group.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, ExecuteHelp));
            CommandBindings.Add(new CommandBinding(PressureReliefCommand, ExecutePressureRelief));
            CommandBindings.Add(new CommandBinding(AddTraySizingUtilityCommand, ExecuteAddTraySizingUtility));
            CommandBindings.Add(new CommandBinding(DynamicTuningCommand, ExecuteDynamicTuning));
            // The handler's name does not follow the Execute prefix used by the other bindings.
            CommandBindings.Add(new CommandBinding(DataBookVariablesCommand, DisplayDataBookVariables));
        }

        /// <summary>
        /// Builds the 2010-style application menu. Its nine items appear in the order they are
        /// added at the end. New, Open, Cases, Export, Tools and Print each get a named Grid as
        /// their content, and Save, Save As and Exit get commands instead.
        /// </summary>
        private ApplicationMenu2010 BuildApplicationMenu()
        {
            menuFile = Named(new ApplicationMenu2010(), "menuFile");
            // Loaded, Opened and Closed are handled by methods kept elsewhere in this partial
            // class.
            menuFile.Loaded += ApplicationMenu_Loaded;
            menuFile.Opened += ApplicationMenu2010_Opened;
            menuFile.Closed += ApplicationMenu2010_Closed;

            gridNew = Named(new Grid(), "gridNew");
            FileNew = Named(new ApplicationMenu2010Item { Header = "New", Content = gridNew }, "FileNew");

            gridOpen = Named(new Grid(), "gridOpen");
            FileOpen = Named(new ApplicationMenu2010Item { Header = "Open", Content = gridOpen }, "FileOpen");

            FileSave = Named(new ApplicationMenu2010Item { Header = "Save" }, "FileSave");
            // Unlike tools made by Tool, this binding is attached immediately and has no fallback
            // value. While Application or its ActiveDocument cannot be resolved, the item
            // therefore carries no command.
            FileSave.SetBinding(ApplicationMenu2010Item.CommandProperty, new Binding("Application.ActiveDocument.FileSaveCommand") { Source = this });
            FileSaveAs = Named(new ApplicationMenu2010Item { Header = "Save As" }, "FileSaveAs");
            FileSaveAs.SetBinding(ApplicationMenu2010Item.CommandProperty, new Binding("Application.ActiveDocument.FileSaveAsCommand") { Source = this });

            menuActivateContent = Named(new Grid(), "menuActivateContent");
            menuCases = Named(new ApplicationMenu2010Item { Header = "Cases", Content = menuActivateContent }, "menuCases");

            gridExport = Named(new Grid(), "gridExport");
            // Export and Print are not kept in fields; only their content grids are reachable by
            // name.
            ApplicationMenu2010Item exportItem = new ApplicationMenu2010Item { Header = "Export", Content = gridExport };
            // A double click on the Export item, not a command, runs DefaultExcelReport.
            exportItem.MouseDoubleClick += DefaultExcelReport;

            _gridTool = Named(new Grid(), "_gridTool");
            tools = Named(new ApplicationMenu2010Item { Header = "Tools", Content = _gridTool }, "tools");

            _gridPrint = Named(new Grid(), "_gridPrint");
            ApplicationMenu2010Item printItem = new ApplicationMenu2010Item { Header = "Print", Content = _gridPrint };
            // Exit's command is routed to the Close binding made in InitializeCommandBindings.
            ApplicationMenu2010Item exitItem = new ApplicationMenu2010Item { Header = "Exit", Command = ApplicationCommands.Close };

            // Add order decides the display order of the items, from New at the top to Exit at the
            // bottom.
            menuFile.Items.Add(FileNew);
            menuFile.Items.Add(FileOpen);
            menuFile.Items.Add(FileSave);
            menuFile.Items.Add(FileSaveAs);
            menuFile.Items.Add(menuCases);
            menuFile.Items.Add(exportItem);
            menuFile.Items.Add(tools);
            menuFile.Items.Add(printItem);
            menuFile.Items.Add(exitItem);

            return menuFile;
        }

        /// <summary>
        /// Builds the Home tab with seven groups in this order: Clipboard, Units, Simulation, Case,
        /// Solver, Navigate and AI Training. Clipboard tools use Click handlers, whereas most other
        /// tools get their action from a command.
        /// </summary>
        private RibbonTabItem BuildHomeTab()
        {
            Home = Named(new RibbonTabItem { Header = "Home" }, "Home");

            RibbonGroup clipboard = new RibbonGroup { Caption = "Clipboard" };
            // With a null command, Tool sets only the Id and the caption ("Cut"). The action comes
            // solely from the Click handler added next.
            ButtonTool cut = Tool(new ButtonTool(), "Cut", null);
            cut.Click += Cut_Click;
            // Copy and Paste are each a menu whose one child runs the same handler as the menu, so
            // clicking either the menu head or the item does the same thing.
            MenuTool copyMenu = Tool(new MenuTool(), "CopyMenu", null);
            copyMenu.Click += Copy_Click;
            ButtonTool copy = Tool(new ButtonTool(), "Copy", null);
            copy.Click += Copy_Click;
            copyMenu.Items.Add(copy);
            MenuTool pasteMenu = Tool(new MenuTool(), "PasteMenu", null);
            pasteMenu.Click += Paste_Click;
            ButtonTool paste = Tool(new ButtonTool(), "Paste", null);
            paste.Click += Paste_Click;
            pasteMenu.Items.Add(paste);
            clipboard.Items.Add(cut);
            clipboard.Items.Add(copyMenu);
            clipboard.Items.Add(pasteMenu);
            // Loaded points this button at the dock manager, where Undo is bound.
            clipboard.Items.Add(Tool(new ButtonTool(), "Undo", ApplicationCommands.Undo));
            Home.RibbonGroups.Add(clipboard);

            grpUnits = Named(new RibbonGroup { Caption = "Units" }, "grpUnits");
            // Named sets the element's Name and Tool sets its ribbon Id, so this combo is
            // "comboUnitSet" by Name and "UnitSet" by Id, captioned "Unit Set".
            comboUnitSet = Tool(Named(new ComboEditorTool(), "comboUnitSet"), "UnitSet", null);
            // The combo lists the session's unit sets and shows the one in use; choosing one writes
            // it back through comboUnitSet_Update.
            comboUnitSet.SetBinding(ComboEditorTool.ItemsSourceProperty, new Binding("UnitsSets.Options") { Source = this });
            // OneWay means picking an entry does not write UnitsSetsSelection through the binding.
            // The KeyUp and DropDownClosed handlers added below react to the user's choice
            // instead.
            comboUnitSet.SetBinding(ComboEditorTool.SelectedItemProperty, new Binding("UnitsSetsSelection") { Source = this, Mode = BindingMode.OneWay });
            comboUnitSet.KeyUp += comboUnitSet_KeyUp;
            comboUnitSet.DropDownClosed += comboUnitSet_DropDownClosed;
            grpUnits.Items.Add(comboUnitSet);
            // "UnitSetShortcut" starts with neither "Show" nor "Display" and does not end in
            // "Command". Its Id therefore equals the property name, which is also the binding
            // path.
            AddCommandTools(grpUnits, "UnitSetShortcut");
            Home.RibbonGroups.Add(grpUnits);

            grpSimulation = Named(new RibbonGroup { Caption = "Simulation" }, "grpSimulation");
            // FindObjectCommand is a routed command, so Tool sets it directly and the window
            // binding for ExecuteFindObject handles it.
            grpSimulation.Items.Add(Tool(new ButtonTool(), "FindObject", FindObjectCommand));
            // For example, "ShowProcessUtilityManager" gets the Id "ProcessUtilityManager" and the
            // caption "Process Utility Manager". Each string must match a property of this window
            // exactly; if it does not, the tool gets the DisableMe fallback.
            AddCommandTools(grpSimulation, "ShowProcessUtilityManager", "CreateNewUtilityCommand", "ShowAdjustManager", "ShowCalculationLevels",
                "ModelSummaryCommand", "ShowEquationSummaryCommand", "SimulationsOptionsCommand", "ShowCDUCommand", "ShowEmissions",
                "ShowFlareAnalysis", "ShowDepressuring");
            // These two routed tools come after the command-property tools, so they sit at the end
            // of the Simulation group.
            grpSimulation.Items.Add(Tool(new ButtonTool(), "AddTraySizingUtility", AddTraySizingUtilityCommand));
            grpSimulation.Items.Add(Tool(new ButtonTool(), "PressureRelief", PressureReliefCommand));
            Home.RibbonGroups.Add(grpSimulation);

            RibbonGroup caseGroup = new RibbonGroup { Caption = "Case" };
            // Names such as "ShowCaseUserVaraibles" are binding paths and have to be spelled as
            // the window's property is; the Id keeps the same spelling ("CaseUserVaraibles").
            AddCommandTools(caseGroup, "ShowCaseNotes", "CaseNameAndTagProperties", "ShowCaseCollaboration", "ShowOnlineConnectivity",
                "ShowCaseUserVaraibles", "ShowFlowShtUserVaraibles", "ImportCaseUserVaraibles", "ShowTemplateProp", "ConvertToTemplate",
                "ConvertToRefSYSCommand", "PreferencesCommand", "ShowOldPreferencesCommand", "DisplaySettingsCommand", "AboutAppCommand");
            Home.RibbonGroups.Add(caseGroup);

            GrpRun = Named(new RibbonGroup { Caption = "Solver" }, "GrpRun");
            // Active and Holding share the ActivateSolver and HoldSolver handlers with the
            // Dynamics tab's solver buttons. Only the Holding button is kept in a field.
            RadioButtonTool activeButton = Tool(new RadioButtonTool(), "Active", null);
            activeButton.Click += ActivateSolver;
            holdingButton = Tool(Named(new RadioButtonTool(), "holdingButton"), "Holding", null);
            holdingButton.Click += HoldSolver;
            GrpRun.Items.Add(activeButton);
            GrpRun.Items.Add(holdingButton);
            Home.RibbonGroups.Add(GrpRun);

            RibbonGroup navigate = new RibbonGroup { Caption = "Navigate" };
            menuWorkbooks = Tool(Named(new MenuTool(), "menuWorkbooks"), "WorkbooksMenu", null);
            menuWorkbooks.Opening += MenuWorkbooks_Opening;
            // The Workbooks menu starts with one placeholder button, and MenuWorkbooks_Opening
            // runs each time the menu opens.
            workbooksDummyChild = Tool(Named(new ButtonTool(), "workbooksDummyChild"), "WorkbooksDummyChild", null);
            menuWorkbooks.Items.Add(workbooksDummyChild);
            // The toggle's command comes from the window property "ShowDashboardCommand", bound on
            // Loaded.
            toggleDashboard = Tool(Named(new ToggleButtonTool(), "toggleDashboard"), "Dashboard", "ShowDashboardCommand");
            navigate.Items.Add(menuWorkbooks);
            navigate.Items.Add(toggleDashboard);
            Home.RibbonGroups.Add(navigate);

            grpAITraing = Named(new RibbonGroup { Caption = "AI Training" }, "grpAITraing");
            newMultiCaseProject = Tool(Named(new ButtonTool(), "newMultiCaseProject"), "MultiCaseNewProject", "MultiCaseNewProjectCommand");
            // The large and small images both bind to the same window property, MultiCaseImage.
            newMultiCaseProject.SetBinding(ButtonTool.LargeImageProperty, new Binding("MultiCaseImage") { Source = this });
            newMultiCaseProject.SetBinding(ButtonTool.SmallImageProperty, new Binding("MultiCaseImage") { Source = this });
            grpAITraing.Items.Add(newMultiCaseProject);
            AddCommandTools(grpAITraing, "AITrainingCommand");
            Home.RibbonGroups.Add(grpAITraing);

            return Home;
        }

        /// <summary>
        /// Builds the Properties tab with three groups: Clipboard, Components and Assays. Its
        /// clipboard Ids carry a "Properties" prefix so they differ from the Home tab's Cut,
        /// CopyMenu and Copy. Unlike on Home, Paste here is a plain button rather than a menu.
        /// </summary>
        private RibbonTabItem BuildPropertiesTab()
        {
            Properties = Named(new RibbonTabItem { Header = "Properties" }, "Properties");

            RibbonGroup clipboard = new RibbonGroup { Caption = "Clipboard" };
            ButtonTool cut = Tool(new ButtonTool(), "PropertiesCut", null);
            cut.Click += Cut_Click;
            MenuTool copyMenu = Tool(new MenuTool(), "PropertiesCopyMenu", null);
            copyMenu.Click += Copy_Click;
            ButtonTool copy = Tool(new ButtonTool(), "PropertiesCopy", null);
            copy.Click += Copy_Click;
            copyMenu.Items.Add(copy);
            ButtonTool paste = Tool(new ButtonTool(), "PropertiesPaste", null);
            paste.Click += Paste_Click;
            clipboard.Items.Add(cut);
            clipboard.Items.Add(copyMenu);
            clipboard.Items.Add(paste);
            Properties.RibbonGroups.Add(clipboard);

            RibbonGroup components = new RibbonGroup { Caption = "Components" };
            // MainProperties is the only routed tool in this tab; the rest bind to command
            // properties by name.
            components.Items.Add(Tool(new ButtonTool(), "MainProperties", DisplayMainPropertiesCommand));
            AddCommandTools(components, "DisplayHypoMgrCommand", "ConvertHypoCommand", "RemoveDuplicatesCommand");
            // Update Comps carries the message its CanExecute (CanExecuteCommandWithOilEnvir) names.
            components.Items.Add(Tool(new ButtonTool { CommandParameter = "Document.0/FluidPkgMgr.300:RefreshComponentProperties" }, "UpdateComps", "UpdateCompsCommand"));
            // "DisplayFluidPkgAssociation" loses only its "Display" prefix and becomes
            // "FluidPkgAssociation", because it has no "Command" suffix to drop.
            AddCommandTools(components, "DisplayMethodsAssistantCommand", "DisplayFluidPkgAssociation", "ShowDefaultFluidPackage", "ShowCorrelationManager",
                "DisplayPVTEnvironment", "ShowAspenPropertiesOptions");
            Properties.RibbonGroups.Add(components);

            RibbonGroup assays = new RibbonGroup { Caption = "Assays" };
            // The caption rule splits an uppercase run before a capitalised word.
            // "ShowAFAMComponentLibrary" thus becomes the Id "AFAMComponentLibrary" with the
            // caption "AFAM Component Library".
            AddCommandTools(assays, "ShowAssayProperties", "ShowAssayOptions", "ShowAFAMComponentLibrary", "ShowAFAMPropertyLibrary",
                "ShowAFAMPropBlendingCommand");
            Properties.RibbonGroups.Add(assays);

            return Properties;
        }

        /// <summary>
        /// Builds the Energy Analysis tab as a single group. Eight buttons are kept in fields and
        /// get Ids chosen apart from their command names; for instance, the Id "Analyze" is bound
        /// to "StartEACCommand".
        /// </summary>
        private RibbonTabItem BuildEnergyAnalysisTab()
        {
            EnergyAnalysisHome = Named(new RibbonTabItem { Header = "Energy Analysis" }, "EnergyAnalysisHome");

            RibbonGroup analysis = new RibbonGroup { Caption = "Analysis" };
            EnergyAnalysisSetupButton = Tool(Named(new ButtonTool(), "EnergyAnalysisSetupButton"), "Setup", "EACAddSetupCommand");
            EnergyAnalysisAnalyzeButton = Tool(Named(new ButtonTool(), "EnergyAnalysisAnalyzeButton"), "Analyze", "StartEACCommand");
            EnergyAnalysisRefreshButton = Tool(Named(new ButtonTool(), "EnergyAnalysisRefreshButton"), "Refresh", "EACRefreshCommand");
            EnergyAnalysisAddScenarioButton = Tool(Named(new ButtonTool(), "EnergyAnalysisAddScenarioButton"), "AddScenario", "AddScenarioCommand");
            EnergyAnalysisCompareScenariosButton = Tool(Named(new ButtonTool(), "EnergyAnalysisCompareScenariosButton"), "CompareScenarios", "CompareScenariosCommand");
            EnergyAnalysisModifyHXButton = Tool(Named(new ButtonTool(), "EnergyAnalysisModifyHXButton"), "ModifyHX", "ModifyXchangerCommand");
            EnergyAnalysisRelocateHXButton = Tool(Named(new ButtonTool(), "EnergyAnalysisRelocateHXButton"), "RelocateHX", "RelocateXchangerCommand");
            EnergyAnalysisAddHXButton = Tool(Named(new ButtonTool(), "EnergyAnalysisAddHXButton"), "AddHX", "AddXchangerCommand");
            analysis.Items.Add(EnergyAnalysisSetupButton);
            analysis.Items.Add(EnergyAnalysisAnalyzeButton);
            analysis.Items.Add(EnergyAnalysisRefreshButton);
            analysis.Items.Add(EnergyAnalysisAddScenarioButton);
            analysis.Items.Add(EnergyAnalysisCompareScenariosButton);
            analysis.Items.Add(EnergyAnalysisModifyHXButton);
            analysis.Items.Add(EnergyAnalysisRelocateHXButton);
            analysis.Items.Add(EnergyAnalysisAddHXButton);
            // These Ids come from the property names. "EACAddProjectCommand" becomes the Id
            // "EACAddProject" and the caption "EAC Add Project".
            AddCommandTools(analysis, "EACAddProjectCommand", "EACRemoveProjectCommand", "EACCompareProjectCommand", "RemoveScenarioCommand",
                "AddSavingPotentialsCommand", "ViewCopyIndepentlyCommand", "CrossPinchReportCommand",
                "RetrofitReprotCommand", "EnergyAnalysisOptionCommand");
            EnergyAnalysisHome.RibbonGroups.Add(analysis);

            return EnergyAnalysisHome;
        }

        /// <summary>
        /// Builds the Economics tab. It holds a check box with a command, three label tools without
        /// one, and ten command-property buttons.
        /// </summary>
        private RibbonTabItem BuildEconomicsTab()
        {
            Economics = Named(new RibbonTabItem { Header = "Economics" }, "Economics");

            RibbonGroup economics = new RibbonGroup { Caption = "Economics" };
            // The check box takes its command from "ActivateEconomicsCommand"; the label tools
            // below get only an Id and a caption.
            chkEconomicsActive = Tool(Named(new CheckBoxTool(), "chkEconomicsActive"), "ActivateEconomics", "ActivateEconomicsCommand");
            ltMapping = Tool(Named(new LabelToolWithFixedImageSize(), "ltMapping"), "Mapping", null);
            ltSizing = Tool(Named(new LabelToolWithFixedImageSize(), "ltSizing"), "Sizing", null);
            ltEvaluation = Tool(Named(new LabelToolWithFixedImageSize(), "ltEvaluation"), "Evaluation", null);
            economics.Items.Add(chkEconomicsActive);
            economics.Items.Add(ltMapping);
            economics.Items.Add(ltSizing);
            economics.Items.Add(ltEvaluation);
            AddCommandTools(economics, "LoadSimulationDataCommand", "MapSimulationDataCommand", "SizeSimulationDataCommand",
                "EvaluateSimulationDataCommand", "AutoEvaluateCommand", "ReinitScenarioCommand", "ViewEquipmentSummaryCommand", "OpenInvestmentAnalysisCommand",
                "SendToEconomicCommand", "CostOptionsCommand");
            Economics.RibbonGroups.Add(economics);

            return Economics;
        }

        /// <summary>
        /// Builds the Dynamics tab with seven groups: Mode, Solver, Run, Model, Tools, Hierarchy
        /// and Solver Mode.
        /// </summary>
        private RibbonTabItem BuildDynamicsTab()
        {
            Dynamics = Named(new RibbonTabItem { Header = "Dynamics" }, "Dynamics");

            RibbonGroup view = new RibbonGroup { Caption = "Mode" };
            // The path runs through Application and ActiveDocument. While either is null, the
            // binding cannot resolve and the toggle gets the DisableMe fallback.
            buttonViewDynamics = Tool(Named(new ToggleButtonTool(), "buttonViewDynamics"), "ViewDynamics", "Application.ActiveDocument.ToggleDynamicsCommand");
            view.Items.Add(buttonViewDynamics);
            Dynamics.RibbonGroups.Add(view);

            RibbonGroup solver = new RibbonGroup { Caption = "Solver" };
            // These radio buttons run the same handlers as the Home tab's Active and Holding,
            // under distinct Ids.
            RadioButtonTool activeButton = Tool(new RadioButtonTool(), "DynamicsActive", null);
            activeButton.Click += ActivateSolver;
            RadioButtonTool holdButton = Tool(new RadioButtonTool(), "DynamicsHolding", null);
            holdButton.Click += HoldSolver;
            solver.Items.Add(activeButton);
            solver.Items.Add(holdButton);
            Dynamics.RibbonGroups.Add(solver);

            grpDynFSRun = Named(new RibbonGroup { Caption = "Run" }, "grpDynFSRun");
            // This combo gets only an Id and caption here; no items source is bound in this
            // method.
            dynFSScenarioCombo = Tool(Named(new ComboEditorTool(), "dynFSScenarioCombo"), "DynFSScenario", null);
            grpDynFSRun.Items.Add(dynFSScenarioCombo);
            AddCommandTools(grpDynFSRun, "DynamicRunOptionsCommand", "TakeSnapshotCommand");
            Dynamics.RibbonGroups.Add(grpDynFSRun);

            grpDynFSModel = Named(new RibbonGroup { Caption = "Model" }, "grpDynFSModel");
            AddCommandTools(grpDynFSModel, "DynamicModelingOptionsCommand", "DisplayFluidPackageDynamicsModel");
            // "DisplayDynamicsAssistant" becomes the Id "DynamicsAssistant", while
            // "DynamicInitialization" has no prefix and keeps its whole name.
            AddRoutedTools(grpDynFSModel, DisplayDynamicsAssistantCommand, DynamicInitializationCommand);
            Dynamics.RibbonGroups.Add(grpDynFSModel);

            grpDynFSTools = Named(new RibbonGroup { Caption = "Tools" }, "grpDynFSTools");
            // There are ten routed tools in argument order. The Id "DCS" keeps the caption "DCS"
            // because no capital in it is followed by a lowercase letter.
            AddRoutedTools(grpDynFSTools, DisplayIntegratorCommand, DisplayEventSchedulerCommand, DisplayControlManagerCommand,
                DisplayFacePlatesCommand, DynamicProfilingToolCommand, DynamicTuningCommand, DisplayDCSCommand, DisplayStripChartsCommand,
                DataBookVariablesCommand, DisplaySnapshotManagerCommand);
            Dynamics.RibbonGroups.Add(grpDynFSTools);

            grpDynFSHierarchy = Named(new RibbonGroup { Caption = "Hierarchy" }, "grpDynFSHierarchy");
            // The Hierarchy group is added to the tab with no items.
            Dynamics.RibbonGroups.Add(grpDynFSHierarchy);

            RibbonGroup solverMode = new RibbonGroup { Caption = "Solver Mode" };
            // SM and EO call ToggleSM and ToggleEO, which set IsSM or IsEO to true on the active
            // document.
            RadioButtonTool smButton = Tool(new RadioButtonTool(), "SM", null);
            smButton.Click += ToggleSM;
            RadioButtonTool eoButton = Tool(new RadioButtonTool(), "EO", null);
            eoButton.Click += ToggleEO;
            comboRunMode = Tool(Named(new ComboEditorTool(), "comboRunMode"), "RunMode", null);
            comboObjective = Tool(Named(new ComboEditorTool(), "comboObjective"), "Objective", null);
            solverMode.Items.Add(smButton);
            solverMode.Items.Add(eoButton);
            solverMode.Items.Add(comboRunMode);
            solverMode.Items.Add(comboObjective);
            Dynamics.RibbonGroups.Add(solverMode);

            return Dynamics;
        }

        /// <summary>
        /// Builds the View tab: the Show group with a flowsheet button, five command-property tools
        /// and seven routed tools, and the Flowsheet group with a PFD combo.
        /// </summary>
        private RibbonTabItem BuildViewTab()
        {
            View = Named(new RibbonTabItem { Header = "View" }, "View");

            RibbonGroup show = new RibbonGroup { Caption = "Show" };
            buttonViewFlowsheet = Tool(Named(new ButtonTool(), "buttonViewFlowsheet"), "ViewFlowsheet", "ShowFlowsheetCommand");
            show.Items.Add(buttonViewFlowsheet);
            AddCommandTools(show, "ShowPaletteCommand", "ShowMessagesCommand", "ViewConvergenceCommand", "CloseAllForms", "ToggleLegacyEOPalette");
            // Routed Ids drop "Display", so "DisplayPFDs" becomes "PFDs" and its caption is "PF
            // Ds", because the split falls before the capital followed by a lowercase letter.
            AddRoutedTools(show, DisplayPFDsCommand, DisplayWorkbooksCommand, DisplayReportManagerCommand, DisplayInputSummaryCommand,
                DisplayFlowsheetSummaryCommand, DisplayNotesManagerCommand, DisplayOptimizerCommand);
            View.RibbonGroups.Add(show);

            Flowsheet = Named(new RibbonGroup { Caption = "Flowsheet" }, "Flowsheet");
            // The PFD combo gets only an Id and caption; nothing here fills it.
            comboPFD = Tool(Named(new ComboEditorTool(), "comboPFD"), "PFD", null);
            Flowsheet.Items.Add(comboPFD);
            View.RibbonGroups.Add(Flowsheet);

            return View;
        }

        /// <summary>
        /// Builds the Customize tab: a Tools group holding the Macros menu and eight
        /// command-property buttons.
        /// </summary>
        private RibbonTabItem BuildCustomizeTab()
        {
            Customize = Named(new RibbonTabItem { Header = "Customize" }, "Customize");

            grpTools = Named(new RibbonGroup { Caption = "Tools" }, "grpTools");
            // Like the Workbooks menu, Macros starts with a placeholder child, and
            // MenuMacros_Opening runs each time it opens.
            menuMacros = Tool(Named(new MenuTool(), "menuMacros"), "Macros", null);
            menuMacros.Opening += MenuMacros_Opening;
            macrosDummyChild = Tool(Named(new ButtonTool(), "macrosDummyChild"), "MacrosDummyChild", null);
            menuMacros.Items.Add(macrosDummyChild);
            grpTools.Items.Add(menuMacros);
            // "ShowMacroExplorer" becomes "MacroExplorer"; "ToggleLogging" has no prefix or suffix
            // to strip and stays as written.
            AddCommandTools(grpTools, "ShowMacroEditorCommand", "ShowMacroExplorer", "ShowHelpEditor", "RegisterExtensionCommand",
                "ShowManageACMLibraries", "ToggleLogging", "ToggleHighPrecisionLog", "ToggleTaskTracking");
            Customize.RibbonGroups.Add(grpTools);

            return Customize;
        }

        /// <summary>
        /// Builds the Resources tab with three groups. Learn has two buttons, Exchange is added
        /// empty, and Support has eight command-property buttons plus Help.
        /// </summary>
        private RibbonTabItem BuildResourcesTab()
        {
            Get_Resources = Named(new RibbonTabItem { Header = "Resources" }, "Get_Resources");

            RibbonGroup learn = new RibbonGroup { Caption = "Learn" };
            buttonWhatsNew = Tool(Named(new ButtonTool(), "buttonWhatsNew"), "WhatsNew", "ShowWhatsNewCommand");
            buttonRibbonMapping = Tool(Named(new ButtonTool(), "buttonRibbonMapping"), "RibbonMapping", "ShowRibbonMappingCommand");
            learn.Items.Add(buttonWhatsNew);
            learn.Items.Add(buttonRibbonMapping);
            Get_Resources.RibbonGroups.Add(learn);

            RGAspenONEExchange = Named(new RibbonGroup { Caption = "Exchange" }, "RGAspenONEExchange");
            Get_Resources.RibbonGroups.Add(RGAspenONEExchange);

            RibbonGroup support = new RibbonGroup { Caption = "Support" };
            buttonSupport = Tool(Named(new ButtonTool(), "buttonSupport"), "Support", "ShowSupportCenterCommand");
            buttonReadme = Tool(Named(new ButtonTool(), "buttonReadme"), "Readme", "ViewUpdateReadmeCommand");
            buttonRensaVexHomePage = Tool(Named(new ButtonTool(), "buttonRensaVexHomePage"), "RensaVexHomePage", "ShowRensaVexPageCommand");
            buttonLiveChat = Tool(Named(new ButtonTool(), "buttonLiveChat"), "LiveChat", "ShowLiveChatPageCommand");
            buttonSendToSupport = Tool(Named(new ButtonTool(), "buttonSendToSupport"), "SendToSupport", "ShowSendToSupportCommand");
            buttonTraining = Tool(Named(new ButtonTool(), "buttonTraining"), "Training", "ShowTrainingPageCommand");
            ButtonDocumentation = Tool(Named(new ButtonTool(), "ButtonDocumentation"), "Documentation", "ShowOnlineDocumentationCommand");
            buttonTroubleshooting = Tool(Named(new ButtonTool(), "buttonTroubleshooting"), "Troubleshooting", "TroubleShootingCommand");
            support.Items.Add(buttonSupport);
            support.Items.Add(buttonReadme);
            support.Items.Add(buttonRensaVexHomePage);
            support.Items.Add(buttonLiveChat);
            support.Items.Add(buttonSendToSupport);
            support.Items.Add(buttonTraining);
            support.Items.Add(ButtonDocumentation);
            support.Items.Add(buttonTroubleshooting);
            // Help uses the routed ApplicationCommands.Help, which the window binds to
            // ExecuteHelp.
            support.Items.Add(Tool(new ButtonTool(), "Help", ApplicationCommands.Help));
            Get_Resources.RibbonGroups.Add(support);

            return Get_Resources;
        }

        /// <summary>
        /// The equation-oriented solver tab: its tools run the active case's EO commands.
        /// </summary>
        private RibbonTabItem BuildEquationOrientedTab()
        {
            Equation_Oriented = Named(new RibbonTabItem { Header = "Equation Oriented" }, "Equation_Oriented");
            RibbonGroup solver = new RibbonGroup { Caption = "EO Solver" };
            // Each name serves as both the Id and the last segment of the binding path. "EORun" is
            // bound to "Application.ActiveDocument.EORun" and captioned "EO Run", and
            // "ControlPanelEO" is captioned "Control Panel EO".
            foreach (string command in new[] { "ToggleEOMode", "EORun", "StopEORun", "EOSynchronize", "ResetEO", "ControlPanelEO",
                "ShowSolverSettings", "ViewEOOptions", "ViewObjectives", "ViewSpecGroups" })
            {
                solver.Items.Add(Tool(new ButtonTool(), command, "Application.ActiveDocument." + command));
            }
            Equation_Oriented.RibbonGroups.Add(solver);
            return Equation_Oriented;
        }

        /// <summary>
        /// Gives a ribbon tool its Id, a caption made of the Id's words, and its command: a command
        /// object is set as it is, a string is the path of a binding on this window (the command
        /// properties change when the window raises PropertyChanged for them). The binding is attached
        /// when the window is loaded: a bound command is asked CanExecute at once, and the handlers
        /// read the container and the application, which the window gets only after it is built.
        /// </summary>
        private T Tool<T>(T tool, string id, object command) where T : FrameworkElement
        {
            RibbonToolHelper.SetId(tool, id);
            // A space goes in before an uppercase letter that follows a lowercase letter or digit,
            // and before the last capital of a run when a lowercase letter comes next. So
            // "MultiCaseNewProject" becomes "Multi Case New Project".
            RibbonToolHelper.SetCaption(tool, System.Text.RegularExpressions.Regex.Replace(id, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " "));
            // A tool that is a MenuItem takes its command through MenuItem.CommandProperty; every
            // other tool uses ButtonBase.CommandProperty.
            DependencyProperty commandProperty = tool is MenuItem ? MenuItem.CommandProperty : System.Windows.Controls.Primitives.ButtonBase.CommandProperty;
            if (command is string path)
            {
                // The handler is declared as null first so the lambda can refer to itself.
                // Removing itself on the first Loaded means the binding is attached once per tool.
                RoutedEventHandler bindCommand = null;
                bindCommand = (sender, e) =>
                {
                    Loaded -= bindCommand;
                    // "DisableMe" was added to Resources before any tool was built. It is used
                    // whenever the path cannot be resolved, for example when a segment is null or
                    // the property name does not exist.
                    tool.SetBinding(commandProperty, new Binding(path) { Source = this, FallbackValue = Resources["DisableMe"] });
                };
                Loaded += bindCommand;
            }
            else if (command != null)
            {
                // A non-string command, such as a routed command or an ApplicationCommands entry,
                // is set as a plain value with no binding; a null command leaves the property
                // unset.
                tool.SetValue(commandProperty, command);
            }
            return tool;
        }

        /// <summary>
        /// Adds a button for each command property named: its Id is the name without "Command"
        /// (and without "Show" or "Display" in front), and its command the property.
        /// </summary>
        private void AddCommandTools(RibbonGroup group, params string[] commandProperties)
        {
            foreach (string property in commandProperties)
            {
                // Only a leading "Show" or "Display" followed by a capital, and a trailing
                // "Command", are stripped. "DisplayHypoMgrCommand" gives "HypoMgr",
                // "AboutAppCommand" gives "AboutApp", and "ShowCaseNotes" gives "CaseNotes". The
                // untrimmed name remains the binding path.
                string id = System.Text.RegularExpressions.Regex.Replace(property, "^(Show|Display)(?=[A-Z])|Command$", "");
                group.Items.Add(Tool(new ButtonTool(), id, property));
            }
        }

        /// <summary>
        /// Adds a button for each routed command of this window, with the command's name as Id.
        /// </summary>
        private void AddRoutedTools(RibbonGroup group, params RoutedCommand[] commands)
        {
            foreach (RoutedCommand command in commands)
            {
                // Only "Display" is removed here, and only when a capital follows it.
                // "DynamicTuning" keeps its full name as the Id.
                group.Items.Add(Tool(new ButtonTool(), System.Text.RegularExpressions.Regex.Replace(command.Name, "^Display(?=[A-Z])", ""), command));
            }
        }

        /// <summary>
        /// Sets the element's Name and returns the same element, so creating, naming and storing an
        /// element fit in one expression.
        /// </summary>
        private static T Named<T>(T element, string name) where T : FrameworkElement
        {
            element.Name = name;
            return element;
        }
        #endregion

        #region AFAM related methods
        /// <summary>
        /// Does nothing without an active document; otherwise it sends one fixed message to the
        /// session.
        /// </summary>
        private void ExecuteShowAFAMPropBlendingCommand(Object arg)
        {
            if (!HasActiveDocument(null))
            {
                return;
            }
            IAppSsn.SendMsgToSession("Document.0/PetroleumAssayManager.300:ViewTabbed PropBlendView");
        }

        /// <summary>
        /// False in an SRU case as judged by AllowedInSRUCase, and false when there is no active
        /// document; true otherwise.
        /// </summary>
        private bool CanExecuteShowAFAMPropBlendingCommand(Object arg)
        {
            if (!AllowedInSRUCase(arg)) return false;

            return HasActiveDocument(null);
        }
        /// <summary>
        /// Detaches the ContentRendered handler and closes the splash screen before the migration
        /// proceeds.
        /// </summary>
        private void AFAMCustomDataMigration(AFAMCustomDataMigrationLaunchingEventArgs args)
        {
            this.ContentRendered -= HysysShellWindow_ContentRendered;
            ApplicationHelper.CloseSplashScreen();
        }

        #endregion

        #region Custom Data - EO or SM
        /// <summary>
        /// Acts only when the active document is a HysysDocument. It sets IsSM to true and leaves
        /// IsEO untouched here.
        /// </summary>
        internal void ToggleSM(Object sender, System.Windows.RoutedEventArgs arg)
        {
            if ((Application as HysysApplication).ActiveDocument is HysysDocument casePointer)
            {
                casePointer.IsSM = true;
            }
        }
        /// <summary>
        /// Same as ToggleSM, but sets IsEO to true on a HysysDocument.
        /// </summary>
        internal void ToggleEO(Object sender, System.Windows.RoutedEventArgs arg)
        {
            if ((Application as HysysApplication).ActiveDocument is HysysDocument casePointer)
            {
                casePointer.IsEO = true;
            }
        }

        #endregion
        #region Help system
        /// <summary>
        /// Reads HtmlHelpRoot from a read-only HKLM key whose last part is the internal version
        /// string. It returns null when the key is absent, when the value is absent, or when
        /// reading it throws.
        /// </summary>
        private static string GetHtmlHelpPath()
        {
            string path = "SOFTWARE\\BelneLia\\RensaVex\\" + HysysApplication.InternalVersionString;

            // OpenSubKey returns null rather than throwing when the key does not exist, which the
            // check below handles.
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(path, false);
            if (regKey == null)
            {
                return null;
            }
            string htmlHelpRoot = null;
            try
            {
                // Find HTML Help Root
                object val = regKey.GetValue("HtmlHelpRoot");
                if (val != null)
                {
                    htmlHelpRoot = val.ToString();
                }
            }
            catch (System.Exception)
            {
            }
            // Close is called after the try, so the key is released even when GetValue throws and
            // the exception is swallowed.
            regKey.Close();

            return htmlHelpRoot;
        }

        /// <summary>
        /// Same lookup as GetHtmlHelpPath, but for the HtmlHelpExtractor value, with the same null
        /// results on a missing key, a missing value or a read error.
        /// </summary>
        private static string GetHtmlHelpExtractor()
        {
            string path = "SOFTWARE\\BelneLia\\RensaVex\\" + HysysApplication.InternalVersionString;

            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(path, false);
            if (regKey == null)
            {
                return null;
            }
            string htmlHelpExtractorRoot = null;
            try
            {
                // Find HTML Help Extractor
                object val = regKey.GetValue("HtmlHelpExtractor");
                if (val != null)
                {
                    htmlHelpExtractorRoot = val.ToString();
                }
            }
            catch (System.Exception)
            {
            }
            regKey.Close();

            return htmlHelpExtractorRoot;
        }

        /// <summary>
        /// Disposes the help helper and clears the field, so a second Closing call finds null and
        /// does nothing.
        /// </summary>
        private void HysysShellWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (htmlHelpHelper != null)
            {
                htmlHelpHelper.HtmlHelpDispose();
                htmlHelpHelper = null;
            }
        }


        /// <summary>
        /// Opens context help by appending the id as a fragment; help id 42 gives
        /// "&lt;site&gt;#cshid=42". Any exception is swallowed, including one thrown because
        /// Closing has already cleared htmlHelpHelper.
        /// </summary>
        private void HtmlHelpExecuted(int helpid)
        {
            try
            {
                string helpUrl = string.Format("{0}#cshid={1}", uriHtmlHelpSite, helpid);
                htmlHelpHelper.HtmlHelpDisplayF1Link(helpUrl);
            }
            catch (System.Exception)
            {
            }
        }

        #endregion

        /// <summary>
        /// Also looks for the tool in the application menus and in the tools that are not in the ribbon
        /// before falling back to the base implementation.
        /// </summary>
        /// <param name="toolId"></param>
        /// <returns></returns>
        protected override QatPlaceholderTool GetQATToolPlaceholderFromToolId(string toolId)
        {
            // Without a ribbon there is nothing to search, so the method returns null instead of
            // calling the base.
            XamRibbon pRibbon = Ribbon;
            if (pRibbon == null)
            {
                return null;
            }

            // Searches the older application menu first, then ApplicationMenu2010, then
            // ToolsNotInRibbon. A null scope yields null from FindRibbonToolWithId, so a missing
            // menu is simply skipped.
            if (FindRibbonToolWithId(pRibbon.ApplicationMenu, toolId) != null)
            {
                return new QatPlaceholderTool(toolId, QatPlaceholderToolType.Tool);
            }
            else if (FindRibbonToolWithId(pRibbon.ApplicationMenu2010, toolId) != null)
            {
                return new QatPlaceholderTool(toolId, QatPlaceholderToolType.Tool);
            }
            else if (FindRibbonToolWithId(pRibbon.ToolsNotInRibbon, toolId) != null)
            {
                return new QatPlaceholderTool(toolId, QatPlaceholderToolType.Tool);
            }
            else
            {
                // Let the base implementation throw the exception about a tool that cannot be found
                return base.GetQATToolPlaceholderFromToolId(toolId);
            }
        }

        /// <summary>
        /// Depth-first search that returns the first element whose Id matches, ignoring case. It
        /// tests the scope itself, then the Items of an ItemsControl, then a Panel's Children, and
        /// finally anything enumerable. A null scope returns null.
        /// </summary>
        private object FindRibbonToolWithId(object scope, string id)
        {
            // We get passed the container object that can contain ribbon tools - this may be a single ribbon tool that contains more tools,
            // or a collection of tools. 
            // Test if the current object is one of our tools, if so, we're done and can return it.
            if (scope != null)
            {
                string toolId = GetRibbonToolIdEx(scope);

                // With a null id, any scope whose Id is also null matches. The first non-tool
                // element examined would therefore be returned.
                if (string.Equals(id, toolId, StringComparison.OrdinalIgnoreCase))
                {
                    return scope;
                }
            }

            // If this is an ItemsControl, then get the items and sift through
            // each item looking for our target.
            if (scope is ItemsControl itemsControl)
            {
                foreach (object child in itemsControl.Items)
                {
                    object findChild = FindRibbonToolWithId(child, id);

                    if (findChild != null)
                    {
                        return findChild;
                    }
                }
            }

            // If this is a Panel, then get the children and sift through each item looking for our target
            if (scope is Panel panel)
            {
                if (panel.Children != null)
                {
                    foreach (object child in panel.Children)
                    {
                        object findChild = FindRibbonToolWithId(child, id);

                        if (findChild != null)
                        {
                            return findChild;
                        }
                    }
                }
            }

            // If we didn't find the item above, then the scope item may just be a collection, enumerate
            // the collection, if it is, and find our target.
            if (scope is IEnumerable enumerable)
            {
                // This also catches plain collections such as ItemCollection or a tool list. A
                // string is enumerated character by character and matches nothing.
                foreach (object child in enumerable)
                {
                    object findChild = FindRibbonToolWithId(child, id);

                    if (findChild != null)
                    {
                        return findChild;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the Id of an IRibbonTool through GetRibbonToolId, or of a MenuToolBase through
        /// its Id property. Any other object gives null, so it cannot match a non-null id.
        /// </summary>
        private string GetRibbonToolIdEx(object tool)
        {
            if (tool is IRibbonTool ribbonTool)
            {
                return GetRibbonToolId(ribbonTool);
            }
            else if (tool is MenuToolBase menuTool)
            {
                return menuTool.Id;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// CLR wrapper for a dependency property. InitializeDashboard binds the panel's IsTurnedOff
        /// to it TwoWay.
        /// </summary>
        public bool IsDashboardTurnedOff
        {
            get { return (bool)GetValue(IsDashboardTurnedOffProperty); }
            set { SetValue(IsDashboardTurnedOffProperty, value); }
        }

        /// <summary>
        /// Read-only to callers; only UpdateDashboardApplicable writes it, through the property
        /// key, and the panel reads it OneWay.
        /// </summary>
        public bool IsDashboardApplicable
        {
            get { return (bool)GetValue(IsDashboardApplicableProperty); }
            private set { SetValue(IsDashboardApplicablePropertyKey, value); }
        }

        /// <summary>
        /// Reacts only when the dashboard is turned back on. It then restores the cached panel if
        /// the content host holds none, while turning it off changes nothing here.
        /// </summary>
        private static void OnIsDashboardTurnedOffPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
            {
                HysysShellWindow wnd = d as HysysShellWindow;
                if (wnd.ContentHost.ActivationContent == null)
                {
                    wnd.ContentHost.ActivationContent = wnd._cachedDashboardPanel;
                }
            }
        }

        #region dashboard

        /// <summary>
        /// Sets IsDashboardTurnedOff from the file option before the panel is created and bound
        /// TwoWay, so the panel starts with that value. The panel is expanded unless the option is
        /// Collapsed. It is cached and placed in the content host even when the option is Off.
        /// </summary>
        private void InitializeDashboard()
        {
            IsDashboardTurnedOff = 
                SystemEnvironment.InitialDashboardState == FileOptionDashboardState.Off;

            // The panel comes from the Unity container, so its dependencies are resolved there and
            // not created here.
            DashboardPanel panel = UnityContainer.Resolve<DashboardPanel>();
            panel.SetBinding(DashboardPanel.IsTurnedOffProperty,
                new Binding(IsDashboardTurnedOffProperty.Name) { Source = this, Mode = BindingMode.TwoWay });
            panel.SetBinding(DashboardPanel.IsApplicableProperty,
                new Binding(IsDashboardApplicableProperty.Name) { Source = this, Mode = BindingMode.OneWay});

            panel.IsExpanded = SystemEnvironment.InitialDashboardState != FileOptionDashboardState.Collapsed;

            _cachedDashboardPanel = panel;
            ContentHost.ActivationContent = _cachedDashboardPanel;
        }

        /// <summary>
        /// True only when Application is a HysysApplication with an active document and the
        /// navigator's selected group key equals SimulationGroup by a case-sensitive comparison.
        /// </summary>
        private bool CheckDashboardApplicable()
        {
            if (Application != null && Application is HysysApplication &&
                (Application as HysysApplication).ActiveDocument != null)
            {
                NavigatorView navView = NavigatorBar.SelectedGroup;
                if (navView != null &&
                    String.Equals(navView.Key,
                        NavigationGroupKeys.SimulationGroup, StringComparison.InvariantCulture))
                {
                    return true;
                }
            }

            return false;
        }

        private void UpdateDashboardApplicable()
        {
            IsDashboardApplicable = CheckDashboardApplicable();
        }

        /// <summary>
        /// Creates the dashboard on first use, then applies the file option. Collapsed and Expaned
        /// both turn the panel on and show it, differing only in IsExpanded. Off turns the panel
        /// off and empties the content host. Any other value leaves the panel as initialised.
        /// </summary>
        public void OnFileOptionForDashboardStateUpdated()
        {
            if (_cachedDashboardPanel == null)
            {
                InitializeDashboard();
            }

            switch (SystemEnvironment.InitialDashboardState)
            {
                case FileOptionDashboardState.Collapsed:
                    this._cachedDashboardPanel.IsExpanded = false;
                    // The panel's IsTurnedOff is bound TwoWay, so this assignment also sets the
                    // window's IsDashboardTurnedOff, whose change callback can restore the panel.
                    this._cachedDashboardPanel.IsTurnedOff = false;
                    ContentHost.ActivationContent = _cachedDashboardPanel;
                    break;
                case FileOptionDashboardState.Expaned:
                    this._cachedDashboardPanel.IsExpanded = true;
                    this._cachedDashboardPanel.IsTurnedOff = false;
                    ContentHost.ActivationContent = _cachedDashboardPanel;
                    break;
                case FileOptionDashboardState.Off:
                    this._cachedDashboardPanel.IsTurnedOff = true;
                    ContentHost.ActivationContent = null;
                    break;
            }
        }

        #endregion // dashboard


        /// <summary>
        /// Opens the palette for the current flowsheet through OpenPalette.
        /// </summary>
        private void OpenPaletteOfCurrentFlowsheet() {
            this.OpenPalette();
        }

        /// <summary>
        /// Sends the fixed session message between ToWPFActivate and ToWPFReady, in that order.
        /// </summary>
        private void EnterOilEnvironment() {
            this.IAppSsn.ToWPFActivate();
            this.IAppSsn.SendMsgToSession("Document.0:EnterOil");
            this.IAppSsn.ToWPFReady();
        }

        /// <summary>
        /// Finds every screen made by either palette factory. Docked palettes are skipped, and a
        /// palette with no PaneToolWindow ancestor is left as it is.
        /// </summary>
        private void RestoreFloatingPaletteWindows() {
            foreach (
                ScreenContentControl paletteScreen in
                    this.SelectScreens(
                        control => control.ScreenFactoryKey == ScreenFactoryKeys.PaletteScreenFactory ||
                            control.ScreenFactoryKey == ScreenFactoryKeys.NewPaletteScreenFactory))
            {
                if (XamDockManager.GetPaneLocation(paletteScreen) == PaneLocation.Floating)
                {
                    var window = Infragistics.Windows.Utilities.GetAncestorFromType(paletteScreen, typeof(PaneToolWindow), true) as PaneToolWindow;
                    if (window != null)
                    {
                        // Setting Normal returns a minimised or maximised floating palette window
                        // to its normal size and position.
                        window.WindowState = System.Windows.WindowState.Normal;
                    }
                }
            }
        }
    }
}
