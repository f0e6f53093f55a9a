/*
 * Routes navigation strings to navigator groups, screens, the preferences dialog or a flowsheet's
 * refining calibration, and wires ribbon commands to session messages, floating forms or the
 * active flowsheet screen. Navigation strings use '!' to separate the navigator group from the
 * path inside it, and a plain path stays in the currently selected group. After each base
 * navigation the window records whether the path is under the oil manager or fluid packages, and
 * those setters make dependent commands query their enablement again. Most display handlers return
 * early outside the simulation environment, hand the work to the active screen when it is exactly
 * a HysysPfdControl, and otherwise send a session message or open a form. The workbook and macro
 * ribbon menus are rebuilt each time they open.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using Infragistics.Windows.Ribbon;
using Infragistics.Windows.Ribbon.Events;

using BelneLia.RensaVex;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.Visualisation.CommonShell;
using BelneLia.RensaVex.Modules.HysysFlowsheet;
using RensaVex.Modules.HysysBrowser;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.Dialogs;
using BelneLia.LanroVex.MMControls.CompositeEvents;
using BelneLia.ActivationDashboard.Infrastructure;

using BelneLia.RensaVex.Localization.Properties;


namespace HysysShell
{
    // Extend CommonShellWindow to support additional commands and types.
    public partial class HysysShellWindow : CommonShellWindow, IDialogManager, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Entry point for string navigation, used directly and by NavigateToCommand. The options
        /// and calibration prefixes are handled here and end the call; any other path is split into
        /// group and path and passed to the two-argument overload.
        /// </summary>
        public void NavigateTo(string path, bool refreshParentNode = false)
        {
            // A null or empty path does nothing, so the command may be bound with a missing
            // parameter.
            if (string.IsNullOrEmpty(path))
                return;

            // The prefix check also catches "Options|..." paths: a bare "Options" opens
            // preferences with no page, and otherwise the text after the first 8 characters is
            // passed, so "Options|Units" opens the "Units" page.
            if (path.StartsWith("Options"))
            {
                if (path == "Options")
                    Preferences_Executed(null);
                else 
                    Preferences_Executed(path.Substring(8)); // length of "Options|"
                return;
            }

            // Substring(12) skips "Calibration" plus one separator character, so
            // "Calibration|Main" looks for a PFD screen whose flowsheetPath is exactly "Flowsheet
            // Main" and runs its RefiningCalibration command.
            if (path.StartsWith("Calibration"))
            {
                string flowsheet = path.Substring(12);
                ScreenContentControl screen = SelectScreens(x =>
                {
                    if (x is BelneLia.RensaVex.Modules.HysysFlowsheet.HysysPfdControl && (x as BelneLia.RensaVex.Modules.HysysFlowsheet.HysysPfdControl).flowsheetPath == "Flowsheet " + flowsheet)
                        return true;
                    else
                        return false;
                }).FirstOrDefault();
                if(screen != null)
                    (screen as BelneLia.RensaVex.Modules.HysysFlowsheet.HysysPfdControl).RefiningCalibration.Execute(null);
                    // This return is not part of the if above, so a calibration path ends here
                    // whether or not a matching screen was open.
                    return;
            }
            // The display update is published before navigating, so the tree is refreshed before
            // the node is looked up.
            if (refreshParentNode)
                UnityContainer.Resolve<IEventAggregator>().GetEvent<UpdateDisplayEvent>().Publish(new UpdateDisplayEventArgs());

            // "Simulation!Workbook" gives group "Simulation" and path "Workbook"; a path with no
            // '!' stays in the selected group's key, and any parts after the second are ignored.
            string[] nodes = path.Split('!');

            if(nodes.Count() == 1)
                NavigateTo(NavigatorBar.SelectedGroup.Key, path);
            else
                NavigateTo(nodes[0], nodes[1]);
        }


        /// <summary>
        /// Only navigation into a group whose name starts with "Simulation" is affected, and only
        /// when the selected group is the flowsheet navigator view with a HysysNavigatorViewModel;
        /// in every other case the call does nothing.
        /// </summary>
        protected void MatchFilterToPath(string navigationGroup, string navigationPath)
        {
            if(navigationGroup.StartsWith("Simulation"))
            {
                var view = NavigatorBar.SelectedGroup as HysysFlowsheetNavigatorView;
                if (view != null)
                {
                    var vm = view.ViewModel as HysysNavigatorViewModel;
                    if (vm != null)
                        vm.MatchFilterToPath(navigationPath);
                }
            }
        }

        /// <summary>
        /// Navigates within a given group and then updates the oil manager and fluid package flags
        /// from the path. The petroleum assay special case can return early, which skips base
        /// navigation and leaves both flags at their previous values.
        /// </summary>
        public void NavigateTo(string navigationGroup, string navigationPath)
        {
            if (navigationPath.StartsWith("Oil Manager"))
            {
                // Published before navigating so that a node that the tree may be hiding can be
                // shown before the base navigation looks for it.
                EventAggregator.GetEvent<ShowHiddenNodeEvent>().Publish(new ShowHiddenNodeEventArgs { Path = navigationPath });
            }

            MatchFilterToPath(navigationGroup, navigationPath);

            // make it special case so that it looks the same as the rest of the navigator
            if(navigationGroup.StartsWith("Properties") && navigationPath.StartsWith("Petroleum Assays"))
            {
                // When the selected navigator group is not the properties view, the special case
                // is skipped and the base navigation below is used.
                var propertiesView = NavigatorBar.SelectedGroup as HysysPropertiesNavigatorView;
                // The view model stays null unless the selected group is the properties navigator
                // view, which turns the special case off.
                HysysPropertiesNavigatorViewModel viewModel = propertiesView != null ? (HysysPropertiesNavigatorViewModel)propertiesView.ViewModel : null;
                var doc = Application as BelneLia.RensaVex.Modules.HysysApplication.HysysApplication;
                // Needs the application to be a HysysApplication whose active document has an
                // assay case; otherwise the base navigation below runs.
                if (viewModel != null && doc != null && (doc.ActiveDocument as BelneLia.RensaVex.Modules.HysysApplication.HysysDocument).IMyAFAMCase != null)
                {
                    // Each child of the current case model is tried in order, and the first one
                    // whose name starts the navigation path and has a matching tree node wins.
                    foreach (BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.IAfamViewModel it in IAFAMSsnDoc.GetCurrentCaseModel().Children)
                    {
                        string name = it.Name;
                        //replace \u00A0 with space, which can't be seen in string but affect compare
                        name = System.Text.RegularExpressions.Regex.Replace(name, "\u00A0", " ");

                        // This is a prefix match, so the path "Petroleum Assays" is compared
                        // against names such as "Petroleum Assays" after the non-breaking space
                        // replacement, and a longer path like "Petroleum Assays|Crude A" still
                        // matches its parent name.
                        if (navigationPath.StartsWith(name))
                        {
                            BelneLia.Visualisation.CommonShell.SimpleNavigatorTreeNode foundNode = viewModel.AFAM_FindNodeByViewModel(it);
                            if (foundNode != null)
                            {
                                // Navigation goes through the assay view model instead of the base
                                // class, which gives it the same appearance as the rest of the
                                // navigator; returning here avoids a second navigation to the same
                                // path.
                                viewModel.AFAM_NavigateTo(foundNode.Key, new ShowScreenOptions { ReuseExisting = ShowScreenReuseOptions.Never });
                                return;
                            }
                        }
                    }
                }
            }

            // Never reusing an existing screen means every navigation call opens its screen afresh
            // through the base class.
            base.NavigateTo(navigationGroup, navigationPath, new ShowScreenOptions { ReuseExisting = ShowScreenReuseOptions.Never });

            // StopNavigateToOilManager keeps the oil manager flag false even for an "Oil Manager"
            // path; the flag decides whether the commands that depend on it are enabled.
            if (navigationPath.StartsWith("Oil Manager") && !StopNavigateToOilManager)
                IsInOilManagedEnvir = true;
            else
                IsInOilManagedEnvir = false;

            // The fluid package flag is set after navigation so that command enablement reflects
            // the screen now shown.
            if (navigationPath.StartsWith("Fluid Packages"))
                IsUnderFluidPackage = true;
            else
                IsUnderFluidPackage = false;

            return; 
        }
        


        /// <summary>
        /// Backing field for IsUnderFluidPackage; it starts false and is changed only through the
        /// property.
        /// </summary>
        bool _isUnderFluidPackage = false;

        /// <summary>
        /// The setter raises CanExecuteChanged on every assignment, even when the value does not
        /// change, so ShowAspenPropertiesOptions must be a DelegateCommand&lt;object&gt; by the
        /// time the first navigation runs.
        /// </summary>
        public bool IsUnderFluidPackage
        {
            get { return _isUnderFluidPackage; }
            set 
            { 
                _isUnderFluidPackage = value;

                (ShowAspenPropertiesOptions as DelegateCommand<object>).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Backing field for IsInOilManagedEnvir; it starts false.
        /// </summary>
        bool _isInOilManagedEnvir = false;

        /// <summary>
        /// Setting the flag asks five command fields to query their enablement again, so each of
        /// them must already exist before the first navigation sets the flag.
        /// </summary>
        public bool IsInOilManagedEnvir
        {
            get { return _isInOilManagedEnvir; }
            set
            {
                _isInOilManagedEnvir = value;
                _removeDuplicatesCommand.RaiseCanExecuteChanged();
                _displayHypoMgrCommand.RaiseCanExecuteChanged();
                _convertHypoCommand.RaiseCanExecuteChanged();
                _updateCompsCommand.RaiseCanExecuteChanged();
                _displayPVTEnvironment.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Enablement rule for commands that must be off inside the oil manager. The
        /// RefreshComponentProperties message needs only that, while every other argument must also
        /// pass AllowedInSRUCase.
        /// </summary>
        private bool CanExecuteCommandWithOilEnvir(object arg)
        {
            string cmd = arg as string;
            if (cmd != null && cmd == "Document.0/FluidPkgMgr.300:RefreshComponentProperties")
                return !IsInOilManagedEnvir;

            return !IsInOilManagedEnvir && AllowedInSRUCase(arg);
        }

        /// <summary>
        /// Created lazily on first get and then reused; AllowedInSRUCase decides its enablement
        /// from the command parameter.
        /// </summary>
        public ICommand ConvertToRefSYSCommand
        {
            get
            {
                if (_convertToRefSYSCommand == null)
                    _convertToRefSYSCommand = new DelegateCommand<object>(ExecuteConvertToRefSYSCommand, AllowedInSRUCase);
                return _convertToRefSYSCommand;
            }
        }

        /// <summary>
        /// The command parameter is the full session message, and a null or empty parameter sends
        /// nothing.
        /// </summary>
        private void ExecuteConvertToRefSYSCommand(object arg)
        {
            string cmd = arg as string;
            if (string.IsNullOrEmpty(cmd))
                return;

            IAppSsn.SendMsgToSession(cmd);
        }

        /// <summary>
        /// Lazily created navigation command; its parameter is a navigation string in the form
        /// accepted by NavigateTo, such as "Simulation!Workbook".
        /// </summary>
        public ICommand NavigateToCommand
        {
            get
            {
                if (_navigateToCommand == null)
                    _navigateToCommand = new DelegateCommand<object>(ExecuteNavigateToCommand, CanExecuteNavigateToCommand);
                return _navigateToCommand;
            }
        }

        /// <summary>
        /// A non-string parameter becomes null and NavigateTo then ignores it.
        /// </summary>
        private void ExecuteNavigateToCommand(object arg)
        {
            string destination = arg as string;

            NavigateTo(destination, false);
        }

        /// <summary>
        /// Only the assay and oil manager destinations query the session, and they are disabled
        /// when the fluid package manager spec value is 0; every destination also needs an active
        /// document.
        /// </summary>
        private bool CanExecuteNavigateToCommand(object arg)
        {
            string destination = arg as string;

            if (destination != null && (destination == "Properties!Petroleum Assays" || destination == "Properties!Oil Manager")
                && (int)IAppSsn.GetSpecValueFromSession("Document.0/FluidPkgMgr.300/UIFluidPkgManager.300:Enum.600") == 0)
                return false;

            if (!HasActiveDocument(arg))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The type test is an exact match, so a subclass of HysysPfdControl gets the fallback
        /// branches. For a dynamic flowsheet the session shows the integrator view; otherwise a
        /// floating form opens with the given sizes.
        /// </summary>
        public void ExecuteDisplayIntegrator(object sender, ExecutedRoutedEventArgs e)
        {
            if (!IsSimulationEnvironment(null)) return;

            if (ActiveDocumentScreen != null && ActiveDocumentScreen.GetType() == typeof(HysysPfdControl))
            {
                (ActiveDocumentScreen as HysysPfdControl).ExecuteDisplayIntegrator(sender, e);
            }
            else if (IAppSsn != null && IAppSsn.GetSpecTextValueFromSession("Document.0/Flowsht.301:FlowsheetType") == "DynamicFlowsheet")
            {
                IAppSsn.SendMsgToSession("Document.0/FlowSht.301/MyOwner:View IntegratorView");
            }
            else
            {
                // Removing underscores takes out the access key markers that WPF captions use, so
                // the form title shows plain text. Handled is set only in this branch.
                ShowODFFloatingForm("Top.appModel.FlowSheetObjects.Variables.Flowsheet Dynamic Solver.Integrator", BelneLia.RensaVex.Localization.Properties.Resources.Integrator.Replace("_", ""), 458, 574, null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Opens the event schedule form without checking the active screen.
        /// </summary>
        public void ExecuteDisplayEventScheduler(object sender, ExecutedRoutedEventArgs e)
        {
            if (!IsSimulationEnvironment(null)) return;

            ShowODFForm("Top.appModel.Variables.Event Schedule Manager", BelneLia.RensaVex.Localization.Properties.Resources.EventScheduler.Replace("_", ""));
            e.Handled = true;
        }

        /// <summary>
        /// On a PFD screen the routed DisplayOptimizer command is run against that screen only when
        /// it reports it can execute; Handled stays false in that branch.
        /// </summary>
        public void ExecuteDisplayOptimizer(object sender, ExecutedRoutedEventArgs e)
        {
            if (!IsSimulationEnvironment(null)) return;

            if (ActiveDocumentScreen != null && ActiveDocumentScreen.GetType() == typeof(HysysPfdControl))
            {
                if (HysysCommands.DisplayOptimizer.CanExecute(null, ActiveDocumentScreen))
                {
                    HysysCommands.DisplayOptimizer.Execute(null, ActiveDocumentScreen);
                }
            }
            else
            {
                ShowODFFloatingForm("Top.appModel.Variables.Case Optimizer", BelneLia.RensaVex.Localization.Properties.Resources.Optimizer.Replace("_", ""), 815, 538, null);
                e.Handled = true;
            }
        }


        /// <summary>
        /// Same pattern as the integrator: the PFD screen handles it if active, otherwise the form
        /// opens on the model root.
        /// </summary>
        public void ExecuteDisplayMainProperties(object sender, ExecutedRoutedEventArgs e)
        {
            if (!IsSimulationEnvironment(null)) return;
            if (ActiveDocumentScreen != null && ActiveDocumentScreen.GetType() == typeof(HysysPfdControl))
            {
                (ActiveDocumentScreen as HysysPfdControl).ExecuteDisplayMainProperties(sender, e);
            }
            else
            {
                ShowODFFloatingForm(@"Top.appModel", BelneLia.RensaVex.Localization.Properties.Resources.MainProperties.Replace("_", ""), 518, 396, null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Works outside the simulation environment as well, but needs an active document; Handled
        /// is set even when nothing is shown.
        /// </summary>
        public void ExecuteDisplayNotesManager(object sender, ExecutedRoutedEventArgs e)
        {
            if (HasActiveDocument(null))
            {
                ShowODFForm("Top.appModel.Variables.Notes Manager", BelneLia.RensaVex.Localization.Properties.Resources.NotesManager.Replace("_", ""), null);
            }
            e.Handled = true;
        }

        /// <summary>
        /// The session opens the face plate finder; with no session the event stays unhandled and
        /// keeps routing.
        /// </summary>
        public void ExecuteDisplayFacePlates(object sender, ExecutedRoutedEventArgs e)
        {
            if (!IsSimulationEnvironment(null)) return;

            if (IAppSsn != null)
            {
                IAppSsn.SendMsgToSession("Document.0:View FindFacePlates");
                e.Handled = true;
            }
        }

        /// <summary>
        /// Sends the dynamics assistant request to the session; Handled is set only when a session
        /// exists.
        /// </summary>
        public void ExecuteDisplayDynamicsAssistant(object sender, ExecutedRoutedEventArgs e)
        {
            if (!IsSimulationEnvironment(null)) return;

            if (IAppSsn != null)
            {
                IAppSsn.SendMsgToSession("Document.0:DynWizard");
                e.Handled = true;
            }
        }

        /// <summary>
        /// Asks the session to let the user select a PFD.
        /// </summary>
        public void ExecuteDisplayPFDs(object sender, ExecutedRoutedEventArgs e)
        {
            if (!IsSimulationEnvironment(null)) return;

            if (IAppSsn != null)
            {
                IAppSsn.SendMsgToSession("Document.0:SelectPFD");
                e.Handled = true;
            }
        }

        /// <summary>
        /// Delegates to the PFD screen when active, otherwise shows the report manager floating
        /// form.
        /// </summary>
        public void ExecuteDisplayReportManager(object sender, ExecutedRoutedEventArgs e)
        {
            if (!IsSimulationEnvironment(null)) return;
            if (ActiveDocumentScreen != null && ActiveDocumentScreen.GetType() == typeof(HysysPfdControl))
            {
                (ActiveDocumentScreen as HysysPfdControl).ExecuteDisplayReportManager(sender, e);
            }
            else
            {
                ShowODFFloatingForm("Top.appModel.Variables.Report Manager", BelneLia.RensaVex.Localization.Properties.Resources.ReportManager.Replace("_", ""), 616, 598, null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// This command has no CanExecute delegate, so it is always enabled.
        /// </summary>
        public ICommand SimulationsOptionsCommand
        {
            get
            {
                if (_simulationsOptionsCommand == null)
                    _simulationsOptionsCommand = new DelegateCommand<object>(SimulationsOptionsCommand_Executed);
                return _simulationsOptionsCommand;
            }
        }

        /// <summary>
        /// The dialog is resolved from the container, and its owner is the window that contains
        /// this shell, so it stays modal over it until closed.
        /// </summary>
        private void SimulationsOptionsCommand_Executed(object arg)
        {
            HomeSimulationOptions win = UnityContainer.Resolve<HomeSimulationOptions>();
            win.Owner = System.Windows.Window.GetWindow(this);

            win.ShowDialog();
        }

        /// <summary>
        /// The current flowsheet object handle is compared with the handle of the main flowsheet.
        /// If they match, the main workbook opens in the navigator; otherwise the Worksheet2
        /// message goes to the current flowsheet object.
        /// </summary>
        public void ExecuteDisplayWorkbooks(object sender, ExecutedRoutedEventArgs e)
        {
            if (!IsSimulationEnvironment(null)) return;
 
            long currObjHandle = IAppSsn.CurrentFlowsheetObject();
            var creator = UnityContainer.Resolve<IHysysViewableCreator>();
            IHysysViewable rootViewable = creator.GetRootViewable();
            IHysysViewable viewable0 = rootViewable.GetAttachedObject("Document.0/Flowsht.1", false);

            if (currObjHandle == viewable0.ViewableHandle())
            {
                NavigateTo("Simulation!Workbook", false);
            }
            else
            {
                var currentFlowsheetViewable = rootViewable.GetAttachedObject("Document.0/Flowsht.301", false);
                currentFlowsheetViewable.SendMessage(null, "Worksheet2");
            }
        }

        /// <summary>
        /// The menu is cleared and rebuilt from the session's owned-object XML every time it opens,
        /// so it lists the flowsheets that exist at that moment.
        /// </summary>
        public void MenuWorkbooks_Opening(object sender, ToolOpeningEventArgs args)
        {
            var creator = UnityContainer.Resolve<IHysysViewableCreator>();
            IHysysViewable rootViewable = creator.GetRootViewable().GetAttachedObject("Document.0/FlowShtObject.1", false);
            var ownedObject = rootViewable.GetOwnedObjects("FlowShtObject");

            menuWorkbooks.Items.Clear();

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(ownedObject);
            AddWorkbookItem(doc.DocumentElement, creator, rootViewable, 0);
        }

        /// <summary>
        /// Walks the "item" children depth first, adding each button before the buttons for its own
        /// children. For example, a "Case (Main)" item with a child "Sub1" gives the order "Case
        /// (Main)", "Sub1".
        /// </summary>
        private void AddWorkbookItem(XmlNode node, IHysysViewableCreator creator, IHysysViewable rootViewable, int depth)
        {
            foreach (XmlNode item in node.SelectNodes("item"))
            {
                IHysysViewable viewable = null;
                // Every item must carry a name attribute, or reading its Value throws.
                string name = item.Attributes["name"].Value;
                // Indents three spaces per depth level, but the caption below trims it again.
                string itemText = "".PadLeft(depth * 3) + name;

                if (item.Attributes["value"] != null)
                {
                    // Parsed with the invariant culture so the handle reads the same under any
                    // locale; text that is not a number throws FormatException.
                    long value = Convert.ToInt64(item.Attributes["value"].Value, System.Globalization.CultureInfo.InvariantCulture);
                    if (value != 0)
                        viewable = creator.GetViewableFromHandle(value);
                }

                // A missing value or a value of 0 falls back to the root object, so every button
                // gets a non-null parameter.
                if (viewable == null)
                    viewable = rootViewable;

                var toolButton = new ButtonTool
                {
                    Caption = itemText.Trim(),
                    SmallImage = HysysShell.Images.ImageResources.WorkbookSummary232,
                    LargeImage = HysysShell.Images.ImageResources.WorkbookSummary232,
                    ToolTip = new XamRibbonScreenTip { Header = "Display Workbook", Content = string.Format(BelneLia.RensaVex.Localization.Properties.Resources.DisplayWorkbook, name), FooterSeparatorVisibility = Visibility.Hidden }
                };

                // The main case goes through navigation to the workbook screen, while every other
                // flowsheet gets its own workbook view from the session.
                if (name == "Case (Main)")
                {
                    toolButton.Command = NavigateToCommand;
                    toolButton.CommandParameter = "Simulation!Workbook";
                }
                else
                {
                    toolButton.Command = DisplayWorkbook;
                    toolButton.CommandParameter = viewable;
                }

                menuWorkbooks.Items.Add(toolButton);
                AddWorkbookItem(item, creator, rootViewable, depth + 1);
            }
        }

        /// <summary>
        /// Lazily created private command used as the Command for non-main workbook menu buttons.
        /// </summary>
        ICommand _displayWorkbook = null;
        ICommand DisplayWorkbook
        {
            get
            {
                if (_displayWorkbook == null)
                    _displayWorkbook = new DelegateCommand<IHysysViewable>(Execute_DisplayWorkbook);
                return _displayWorkbook;
            }
        }
        /// <summary>
        /// A null flowsheet parameter is ignored.
        /// </summary>
        private void Execute_DisplayWorkbook(IHysysViewable flowsheet)
        {
            if (flowsheet != null)
                flowsheet.SendMessage(null, "Worksheet2");
        }

        /// <summary>
        /// On a PFD screen that screen shows the strip chart; otherwise, when a session exists, the
        /// navigator goes to the simulation strip charts node.
        /// </summary>
        public void ExecuteDisplayStripCharts(object sender, ExecutedRoutedEventArgs e)
        {
            if (!IsSimulationEnvironment(null)) return;
 
            if (ActiveDocumentScreen != null && ActiveDocumentScreen.GetType() == typeof(HysysPfdControl))
            {
                (ActiveDocumentScreen as HysysPfdControl).ExecuteDisplayStripChart(sender, e);
            }
            else if (IAppSsn != null)
            {
                string path = "Simulation!Strip Charts";

                NavigateTo(path, false);
            }
        }

        /// <summary>
        /// Lazily created command with an IHysysViewable parameter.
        /// </summary>
        ICommand _displayStripChart = null;
        ICommand DisplayStripChart
        {
            get
            {
                if (_displayStripChart == null)
                    _displayStripChart = new DelegateCommand<IHysysViewable>(Execute_DisplayStripChart);
                return _displayStripChart;
            }
        }

        /// <summary>
        /// Sends the same Worksheet2 message as Execute_DisplayWorkbook; a null parameter is
        /// ignored.
        /// </summary>
        private void Execute_DisplayStripChart(IHysysViewable flowsheet)
        {
            if (flowsheet != null)
                flowsheet.SendMessage(null, "Worksheet2");
        }

        /// <summary>
        /// Rebuilt each time it opens, with one button for each .wwb file in the configured macro
        /// folder.
        /// </summary>
        public void MenuMacros_Opening(object sender, ToolOpeningEventArgs args)
        {
            menuMacros.Items.Clear();

            string path = IAppSsn.GetConfigString("MacroFilePath");

            if (!String.IsNullOrEmpty(path))
            {
                // A folder that does not exist as given is treated as relative to the application
                // executable folder.
                if (!Directory.Exists(path))
                    path = Path.Combine(SystemEnvironment.HysysExecutablePath, path);

                DirectoryInfo info = new DirectoryInfo(path);

                FileInfo[] files = info.GetFiles("*.wwb");

                foreach (FileInfo file in files)
                {
                    // Removes the four-character extension, so "Report.wwb" becomes the caption
                    // "Report".
                    string macroName = file.Name.Substring(0, file.Name.Length - 4);

                    var toolButton = new ButtonTool { Caption = macroName, CommandParameter = file.FullName};

                    RibbonGroup.SetMaximumSize(toolButton, RibbonToolSizingMode.ImageAndTextLarge);
                    // The command comes from a one-way binding to RunMacro on this window rather
                    // than a direct assignment, and the button's parameter is the file's full
                    // path.
                    Binding binding = new Binding("RunMacro") { Source = this, Mode = BindingMode.OneWay };
                    BindingOperations.SetBinding(toolButton, Button.CommandProperty, binding);

                    toolButton.LargeImage = HysysShell.Images.ImageResources.Macro32;
                    toolButton.SmallImage = HysysShell.Images.ImageResources.Macro32;

                    toolButton.ToolTip = new XamRibbonScreenTip { Header = string.Format(BelneLia.RensaVex.Localization.Properties.Resources.RunMacro, macroName), Content = file.FullName };
                    menuMacros.Items.Add(toolButton);

                }
            }

            // An empty menu gets a single separator, so it still has one item when no folder is
            // configured or no macros are found.
            if (menuMacros.Items.Count == 0)
            {
                menuMacros.Items.Add(new SeparatorTool());
            }
        }

        /// <summary>
        /// Lazily created command that asks the session for the macro explorer.
        /// </summary>
        public ICommand ShowMacroExplorer
        {
            get
            {
                if (_showMacroExplorer == null)
                    _showMacroExplorer = new DelegateCommand<object>(Execute_ShowMacroExplorer);
                return _showMacroExplorer;
            }
        }

        private void Execute_ShowMacroExplorer(object arg)
        {
            IAppSsn.SendMsgToSession("MacroExplorer");
        }

        /// <summary>
        /// Lazily created command whose string parameter is the path of a macro file.
        /// </summary>
        public ICommand RunMacro
        {
            get
            {
                if (_runMacro == null)
                    _runMacro = new DelegateCommand<string>(ExecuteRunMacro);
                return _runMacro;
            }
        }

        /// <summary>
        /// BeginInvoke defers the session call, so the menu click returns before the macro starts.
        /// An empty path sends nothing.
        /// </summary>
        private void ExecuteRunMacro(string arg)
        {
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke((System.Action)(() =>
                {
                    if (!string.IsNullOrEmpty(arg))
                    {
                        IAppSsn.SendMsgToSession("Session:RunMacroFile " + arg);
                    }
                }));
        }

        /// <summary>
        /// Outside simulation the command is disabled and routing stops. Otherwise it is enabled
        /// when the LockTight spec value is non-zero; with no session the event is left untouched
        /// and keeps routing.
        /// </summary>
        public void CanExecuteDisplayInputSummary(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsSimulationEnvironment(null))
            {
                e.CanExecute = false;
                
                e.Handled = true;
                e.ContinueRouting = false;

                return;
            }

            if (IAppSsn != null)
            {
                e.CanExecute = IAppSsn.GetSpecValueFromSession("Document.0/LockTight.200:Boolean.204") != 0;
                e.Handled = true;
                e.ContinueRouting = false;
            }
        }

        /// <summary>
        /// The fallback branch first asks the session for the print spec view and then shows the
        /// floating form with that view name.
        /// </summary>
        public void ExecuteDisplayInputSummary(object sender, ExecutedRoutedEventArgs e)
        {
            if (!IsSimulationEnvironment(null)) return;
            if (ActiveDocumentScreen != null && ActiveDocumentScreen.GetType() == typeof(HysysPfdControl))
            {
                (ActiveDocumentScreen as HysysPfdControl).ExecuteDisplayInputSummary(sender, e);
            }
            else
            {
                IAppSsn.SendMsgToSession("Document.0:View PrintSpecFlowsheetView");
                ShowODFFloatingForm(@"Top.appModel", BelneLia.RensaVex.Localization.Properties.Resources.InputSummary.Replace("_", ""), 810, 680, "PrintSpecFlowsheetView");
                e.Handled = true;
            }
        }

        /// <summary>
        /// Opens the snapshot manager form with no active screen check.
        /// </summary>
        public void ExecuteDisplaySnapshotManager(object sender, ExecutedRoutedEventArgs e)
        {
            if (!IsSimulationEnvironment(null)) return;
            ShowODFFloatingForm("Top.appModel.Variables.Snapshot Manager", BelneLia.RensaVex.Localization.Properties.Resources.SnapshotManager.Replace("_", ""), 835, 532, null);
            e.Handled = true;
        }

        /// <summary>
        /// Backing field for TakeSnapshotCommand.
        /// </summary>
        ICommand _takeSnapshotCommand = null;

        /// <summary>
        /// The command wraps one fixed session message that saves a single snapshot.
        /// </summary>
        public ICommand TakeSnapshotCommand
        {
            get
            {
                if (_takeSnapshotCommand == null)
                    _takeSnapshotCommand = new HysysSessionMessageCommand(UnityContainer, "Document.0/SnapshotManager.300:SaveOneSnapshot");
                return _takeSnapshotCommand;
            }
        }


        /// <summary>
        /// Opens the control manager form.
        /// </summary>
        public void ExecuteDisplayControlManager(object sender, ExecutedRoutedEventArgs e)
        {
            if (!IsSimulationEnvironment(null)) return;
            ShowODFForm("Top.appModel.Variables.Control Manager", BelneLia.RensaVex.Localization.Properties.Resources.ControlManager.Replace("_", ""));
            e.Handled = true;
        }

        /// <summary>
        /// The page number sent is HysysAppConstants.EMPTY, formatted into the OpenToPage message.
        /// </summary>
        public void ExecuteDisplayFlowsheetSummary(object sender, ExecutedRoutedEventArgs e)
        {
            if (!IsSimulationEnvironment(null)) return;
            int targetPage = BelneLia.RensaVex.Infrastructure.HysysAppConstants.EMPTY;
            string commandText = string.Format("Document.0:OpenToPage {0}", targetPage);
            IAppSsn.SendMsgToSession(commandText);
            e.Handled = true;
        }

        /// <summary>
        /// Lazily created command for the dynamic run options view.
        /// </summary>
        ICommand _dynamicRunOptionsCommand = null;
        public ICommand DynamicRunOptionsCommand
        {
            get
            {
                if (_dynamicRunOptionsCommand == null)
                    _dynamicRunOptionsCommand = new DelegateCommand<object>(ExecuteDynamicRunOptions);
                return _dynamicRunOptionsCommand;
            }
        }

        /// <summary>
        /// Lazily created command for the dynamic modeling options view.
        /// </summary>
        ICommand _dynamicModelingOptionsCommand = null;
        public ICommand DynamicModelingOptionsCommand
        {
            get
            {
                if (_dynamicModelingOptionsCommand == null)
                    _dynamicModelingOptionsCommand = new DelegateCommand<object>(ExecuteDynamicModelingOptions);
                return _dynamicModelingOptionsCommand;
            }
        }

        /// <summary>
        /// Both options commands are always enabled, so the environment check here is what stops
        /// them outside simulation.
        /// </summary>
        private void ExecuteDynamicRunOptions(object arg)
        {
            if (!IsSimulationEnvironment(null)) return;
            string messageButton = "ConfigMgr.100:View PressureFlowOptionView";
            IAppSsn.SendMsgToSession(messageButton);
        }

        private void ExecuteDynamicModelingOptions(object arg)
        {
            if (!IsSimulationEnvironment(null)) return;
            string messageButton = "ConfigMgr.100:View DynamicsOptionsView";
            IAppSsn.SendMsgToSession(messageButton);
        }

        /// <summary>
        /// Asks the session for the special functions view; Handled is set only when a session
        /// exists.
        /// </summary>
        public void ExecuteDynamicInitialization(object sender, ExecutedRoutedEventArgs e)
        {
            if (!IsSimulationEnvironment(null)) return;
            if (IAppSsn != null)
            {
                IAppSsn.SendMsgToSession("Document.0:ViewSpecialFunctions");
                e.Handled = true;
            }
        }

        /// <summary>
        /// Asks the session for the dynamic tuning view.
        /// </summary>
        public void ExecuteDynamicTuning(object sender, ExecutedRoutedEventArgs e)
        {
            if (!IsSimulationEnvironment(null)) return;
            if (IAppSsn != null)
            {
                IAppSsn.SendMsgToSession("Document.0:ViewDynamicTuning");
                e.Handled = true;
            }
        }

        /// <summary>
        /// The fallback opens the same integrator form path as ExecuteDisplayIntegrator, but with
        /// its own title, sizes and the "ProfileView" view name.
        /// </summary>
        public void ExecuteDynamicProfilingTool(object sender, ExecutedRoutedEventArgs e)
        {
            if (!IsSimulationEnvironment(null)) return;
            if (ActiveDocumentScreen != null && ActiveDocumentScreen.GetType() == typeof(HysysPfdControl))
            {
                (ActiveDocumentScreen as HysysPfdControl).ExecuteDynamicProfilingTool(sender, e);
            }
            else
            {
                ShowODFFloatingForm("Top.appModel.FlowSheetObjects.Variables.Flowsheet Dynamic Solver.Integrator", BelneLia.RensaVex.Localization.Properties.Resources.DynamicProfiling.Replace("_", ""), 516, 512, "ProfileView");
                e.Handled = true;
            }
        }
    }
}
