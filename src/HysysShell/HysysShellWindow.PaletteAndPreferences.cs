/*
 * Wires the shell window's menu commands for preferences, print setup, find, about, clipboard and
 * the energy analysis options and snapshots, and keeps the palette screen in step with an
 * open/closed flag held by the session. For the palette, the session flag read by IsPaletteOpen
 * decides whether the palette counts as open. ExecuteShowPaletteCommand and the IsPaletteOpen
 * setter first tell the session through IAppSsn.ShowPalette and then open or close the palette
 * screens. OpenPaletteCommon hooks palette_Close onto the screens it finds and queues CheckPalette
 * to reconcile the screens with the flag. _openingPallete, set while a palette is being shown,
 * keeps palette closes during that window from being reported to the session as user closes.
 * Energy analysis parts are resolved from the Unity container and reached through the event
 * aggregator, often deferred on the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using System.ComponentModel;
using System.Globalization;
using System.Configuration;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using BelneLia.Visualisation.CommonShell;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.RensaVex.Modules.HysysFlowsheet;
using BelneLia.RensaVex.Modules.Dialogs;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;

namespace HysysShell
{
    public partial class HysysShellWindow : CommonShellWindow, IDialogManager, INotifyPropertyChanged
    {
        #region Private Members
        private void CloseProcessProgress()
        {
            // Closing and then clearing the field makes a second call a no-op.
            if (_progress != null)
                _progress.Close();
            _progress = null;
        }

        #endregion // Private Members

        #region Commands

        //Retrofit
        public ICommand RetrofitReprotCommand
        {
            get
            {
                // Built once and cached; it does nothing when executed and its can-execute always
                // returns false, so controls bound to it stay disabled.
                if (_retrofitReportCommand == null)
                {
                    _retrofitReportCommand = new DelegateCommand<object>(artg => { return; }, arg => { return false; });
                }
                return _retrofitReportCommand;
            }
        }

        //Cross Pinch Reporting
        public ICommand CrossPinchReportCommand
        {
            get
            {
                if (_crossPinchCommand == null)
                {
                    // Same lazy pattern as the retrofit command: an empty action and a can-execute
                    // that always returns false.
                    _crossPinchCommand = new DelegateCommand<object>(arg => { return; }, arg => { return false; });
                }
                return _crossPinchCommand;
            }
        }

        //copy independently
        public ICommand ViewCopyIndepentlyCommand
        {
            get
            {
                // Unlike the cached commands, each read of this property builds a new command. Its
                // can-execute follows _refreshButtonVisible, and executing it checks that the case
                // folder is writable before taking a snapshot.
                return new DelegateCommand<object>(
                    (arg) =>
                    {
                        // Declared outside the try so the catch can name the case folder in its
                        // message.
                        string casePath = string.Empty;
                        try
                        {

                            HysysApplication app = this.Application as HysysApplication;
                            // With no application or no active document there is no folder to
                            // check, so the message is shown with an empty folder argument and the
                            // command stops.
                            if (app == null || app.ActiveDocument == null)
                            {
                                System.Windows.MessageBox.Show(string.Format(CultureInfo.CurrentCulture, BelneLia.RensaVex.Localization.Properties.Resources.EnergyAnalysis_NoWritePermission, String.Empty), SystemEnvironment.ApplicationName, 
                                    MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
                                return;
                            }
                            casePath = app.ActiveDocument.CaseFilePath;
                            string txt = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(casePath), System.IO.Path.GetRandomFileName());
                            // Creating and then deleting a new, uniquely named sibling file probes whether the
                            // case folder is writable before a snapshot is taken. Any failure to
                            // create it shows the no-permission message and stops the command.
                            new System.IO.FileStream(txt, System.IO.FileMode.CreateNew).Dispose();
                            // The delete runs only after creation succeeded; a failing delete also
                            // ends in the catch and stops the command.
                            System.IO.File.Delete(txt);
                        }
                        catch
                        {
                            System.Windows.MessageBox.Show(string.Format(CultureInfo.CurrentCulture, BelneLia.RensaVex.Localization.Properties.Resources.EnergyAnalysis_NoWritePermission, 
                                System.IO.Directory.GetParent(casePath).FullName), SystemEnvironment.ApplicationName, 
                                MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
                            return;
                        }

                        // Registers the setting with a default of false on first use, so the read
                        // below has a property to look up.
                        if (SystemEnvironment.ApplicationSettings.Properties["EnergyAnalyzerIndependencyInstance"] == null)
                            SystemEnvironment.ApplicationSettings.Properties.Add(new SettingsProperty("EnergyAnalyzerIndependencyInstance") { DefaultValue = false });

                        object isIndependent = SystemEnvironment.ApplicationSettings["EnergyAnalyzerIndependencyInstance"];
                        bool independentInstance;
                        // Parsing the text form accepts either a stored bool or a string: "True"
                        // gives true, while null or text such as "yes" gives false.
                        if (isIndependent == null || (!bool.TryParse(isIndependent.ToString(), out independentInstance)))
                            independentInstance = false;
                        // When the setting is false, the user is asked through a dialog and the
                        // snapshot is taken only if they confirm; when it is true, the snapshot is
                        // taken at once.
                        if (!independentInstance)
                        {
                            var openDialog = new Belnelia.EnergyAnalysis.UserInterface.Dialogs.OpenFileDialog(SystemEnvironment.ApplicationName);
                            var result = openDialog.ShowDialog();
                            if (result.HasValue && result.Value)
                            {
                                EnergyAnalysisInstance.Snapshoot();
                                // Storing true here makes later runs of this command skip the
                                // dialog and go straight to the else branch.
                                if (openDialog.IsNeverShowAgain && isIndependent != null)
                                    SystemEnvironment.ApplicationSettings["EnergyAnalyzerIndependencyInstance"] = openDialog.IsNeverShowAgain;
                            }
                        }
                        else
                        {
                            EnergyAnalysisInstance.Snapshoot();
                        }
                    },
                    (filter) => { return _refreshButtonVisible == Visibility.Visible; });
            }
        }
        public ICommand EnergyAnalysisOptionCommand 
        {
            get
            {
                if (_energyAnalysisOptionCommand == null)
                {
                    // Built once and cached; it has no can-execute, so it is always enabled.
                    _energyAnalysisOptionCommand = new DelegateCommand<object>(arg =>
                    {
                        EnergyAnalysisOptionsDialog dialog = new EnergyAnalysisOptionsDialog(UnityContainer);
                        HysysApplication app = this.Application as HysysApplication;
                        // The dialog is owned by the first main window only when that entry is a
                        // WPF Window; otherwise it is shown without an owner.
                        if (app != null && app.MainWindows.Count > 0)
                        {
                            Window main = app.MainWindows[0] as Window;
                            if (main != null)
                                dialog.Owner = main;
                        }

                        var result =  dialog.ShowDialog();
                        

                        // GetValueOrDefault turns a null result into false, so the case document
                        // is saved only when the dialog returns true.
                        if (result.GetValueOrDefault())
                            UnityContainer.Resolve<Belnelia.EnergyAnalysis.UserInterface.CaseDocument>().Save(UnityContainer);
                    });
                }
                return _energyAnalysisOptionCommand; 
            }

        }
        /// <summary>
        /// The wrapper is optional: when none is registered the method returns without doing
        /// anything. Exceptions from resolving it or from the reset are caught and not passed on,
        /// so the caller goes on regardless.
        /// </summary>
        private void ResetTopologyFlagInSimWrapper(string filePath)
        {
            try
            {
                Belnelia.EnergyAnalysis.UserInterface.ApplicationWrapper.IApplicationWrapper wrapper = null;
                wrapper = this.UnityContainer.TryResolve<Belnelia.EnergyAnalysis.UserInterface.ApplicationWrapper.IApplicationWrapper>();
                if (null == wrapper)
                    return;
                wrapper.ResetTopologyFlaginSimulator(filePath, false);
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
        }

        /// <summary>
        /// When in topology save need sync some data into wrapper.
        /// </summary>
        private void SyncChangesToEnergyAnalysisComponent()
        {
            HysysApplication app = this.Application as HysysApplication;
            if (app == null)
                return;

            Belnelia.EnergyAnalysis.UserInterface.ApplicationWrapper.IApplicationWrapper faEAWrapper = null;
            faEAWrapper = this.UnityContainer.TryResolve<Belnelia.EnergyAnalysis.UserInterface.ApplicationWrapper.IApplicationWrapper>();
            // When no wrapper is registered there is nothing to sync. Otherwise Start is called
            // with the active case path before the units are synced.
            if (null == faEAWrapper)
                return;
            faEAWrapper.Start(app.ActiveDocument.CaseFilePath, false);
            faEAWrapper.SyncWithSimulatorUnits();
        }

        #region Energy Dashboard
        /// <summary>
        /// Two independent steps: publish a tab-update event to energy analysis subscribers, then,
        /// if an agent resolves, switch the dashboard status to its warning-or-error display mode.
        /// </summary>
        public void InformEAUtilityChanged()
        {
            Belnelia.EnergyAnalysis.UserInterface.EATabNeedsUpdateArgs arg = new Belnelia.EnergyAnalysis.UserInterface.EATabNeedsUpdateArgs();
            Container.Resolve<Microsoft.Practices.Composite.Events.IEventAggregator>().
                GetEvent<Belnelia.EnergyAnalysis.UserInterface.EATabNeedsUpdateEvent>().Publish(arg);


            IEnergyAnalysisAgent agent = (IEnergyAnalysisAgent)Container.Resolve<IEnergyAnalysisAgent>();
            if (null != agent)
            {
                BelneLia.ActivationDashboard.Infrastructure.Contracts.UpdateDashboardStatusArgs args =
                    new BelneLia.ActivationDashboard.Infrastructure.Contracts.UpdateDashboardStatusArgs();

                args.Mode = BelneLia.ActivationDashboard.Infrastructure.Controls.StatusControlDisplayMode.WarningOrError;
                agent.UpdateDashboardStatus(args);
            }
        }

        #endregion

        #region Print Setup
        public ICommand PrintSetupReportCommand
        {
            get
            {
                if (_printSetupReportCommand == null)
                {
                    // No can-execute is given, so the command is always enabled; it only forwards
                    // a named message to the session.
                    _printSetupReportCommand = new DelegateCommand<object>(PrintSetupReport_Executed);
                }
                return _printSetupReportCommand;
            }
        }

        private void PrintSetupReport_Executed(object arg)
        {
            // The session decides what happens for "PrintSetupReport"; nothing here waits for a
            // result.
            IAppSsn.SendMsgToSession("PrintSetupReport");
        }

        public ICommand PrintSetupGraphicCommand
        {
            get
            {
                if (_printSetupGraphicCommand == null)
                {
                    // Same pattern as the report command, forwarding "PrintSetupGraphic" instead.
                    _printSetupGraphicCommand = new DelegateCommand<object>(PrintSetupGraphic_Executed);
                }
                return _printSetupGraphicCommand;
            }
        }

        private void PrintSetupGraphic_Executed(object arg)
        {
            IAppSsn.SendMsgToSession("PrintSetupGraphic");
        }

        #endregion //Print Setup
        #region Preferences
        public ICommand PreferencesCommand
        {
            get
            {
                if (_preferencesCommand == null)
                {
                    // Typed on string: a non-empty argument names the options view to show first.
                    _preferencesCommand = new DelegateCommand<string>(Preferences_Executed, CanPreferences_Executed);
                }
                return _preferencesCommand;
            }
        }

        /// <summary>
        /// Disabled only while an active document is in Measurement mode; with no active document
        /// the command stays enabled.
        /// </summary>
        private bool CanPreferences_Executed(object arg)
        {
            HysysApplication app = this.Application as HysysApplication;
            IHysysDocument doc = app.ActiveDocument;

            if (doc != null && doc.ActiveMode == ProblemModes.Measurement)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Refreshes the preferences command and its can-execute state.
        /// </summary>
        public void RefreshPreferencesCmd()
        {
            OnPropertyChanged("PreferencesCommand");
            // The command exists only after PreferencesCommand has been read once, so the
            // can-execute requery is guarded.
            if (_preferencesCommand != null)
                _preferencesCommand.RaiseCanExecuteChanged();
        }

        public bool OptionDialogExist()
        {
            // True while the options dialog is showing; the Closed handler clears the field.
            return _optionsDialog != null;
        }

        /// <summary>
        /// Only one options dialog exists at a time. If none is open, it is resolved, pushed on the
        /// modal stack, shown modally, and popped once ShowDialog returns. If one is already open
        /// and the argument is non-null, that dialog is closed instead. A null argument while the
        /// dialog is open does nothing.
        /// </summary>
        private void Preferences_Executed(string arg)
        {
            if (_optionsDialog == null)
            {

                _optionsDialog = UnityContainer.Resolve<OptionsDialog>();

                if (!string.IsNullOrEmpty(arg))
                    _optionsDialog.SetView(arg);

                _activeModalDilaog.Push(new ModalHolder { Window = _optionsDialog });
                _optionsDialog.Owner = Window.GetWindow(this);
                _optionsDialog.Closed += new EventHandler(_optionsDialog_Closed);
                // ShowDialog blocks until the dialog closes, and the Closed handler has already
                // cleared _optionsDialog by the time the Pop below runs.
                _optionsDialog.ShowDialog();
               
                _activeModalDilaog.Pop();
            }
            else if (_optionsDialog != null && arg != null)
            {
                _optionsDialog.Close();
            }
        }

        /// <summary>
        /// Unsubscribes and clears the field, so OptionDialogExist returns false and the next
        /// command run builds a new dialog.
        /// </summary>
        private void _optionsDialog_Closed(object sender, EventArgs e)
        {
            _optionsDialog.Closed -= _optionsDialog_Closed;
            _optionsDialog = null;
        }
        #endregion //Preferences

        #region Legacy EO Palette
        public ICommand ToggleLegacyEOPalette
        {
            get
            {
                if (_toggleLegacyEOPalette == null)
                {
                    _toggleLegacyEOPalette = new DelegateCommand<object>(ExecuteToggleLegacyEOPalette, CanExecuteToggleLegacyEOPalette);
                }
                return _toggleLegacyEOPalette;
            }
        }

        private void ExecuteToggleLegacyEOPalette(object arg)
        {
            // Flipping the flag changes whether EO flowsheets may show a palette and whether
            // new-palette screens are matched when palettes are hooked or closed. The palette
            // already on screen is not refreshed here.
            _legacyEOPalettenEnabled = !_legacyEOPalettenEnabled;
        }

        private bool CanExecuteToggleLegacyEOPalette(object arg)
        {
            return true;
        }
        #endregion

        #region ShowPalette
        public ICommand ShowPaletteCommand
        {
            get
            {
                if (_showPaletteCommand == null)
                {
                    _showPaletteCommand = new DelegateCommand<object>(ExecuteShowPaletteCommand, CanExecuteShowPaletteCommand);
                }
                return _showPaletteCommand;
            }
        }

        private bool CanExecuteShowPaletteCommand(object arg)
        {
            // Without an active document in the simulation environment, no palette may be shown.
            if (!HasActiveDocument(null) || !IsSimulationEnvironment(null))
                return false;

            // The following code determines how to get the flowsheet associated with the currently displayed screen 
            // (flowsheet or column flowsheet) and determines if the palette can be opened for that screen

            if (ActiveDocumentScreen is HysysPfdControl)
            {
                return CanFlowsheetShowPalette((ActiveDocumentScreen as HysysPfdControl).FlowsheetViewable);
            }
            // Any other active screen falls back to the root flowsheet, reached through its fixed
            // moniker.
            IHysysViewableCreator creator = UnityContainer.Resolve<IHysysViewableCreator>();

            IHysysViewable flowsheet = creator.GetViewableFromMoniker(creator.GetRootViewable(),
                "Document.0/FlowSht.301");

            return CanFlowsheetShowPalette(flowsheet);
        }

        private bool CanFlowsheetShowPalette(IHysysViewable flowsheet)
        {
            // A null flowsheet, for example when the moniker lookup finds nothing, blocks the
            // palette.
            if (flowsheet == null)
                return false;

            string type = flowsheet.GetTextValue("FlowsheetType");

            // hide the EO pallete in runtime EO flowsheets
            if (type == "EOFlowsheet" && !_legacyEOPalettenEnabled)
                return false;

            // show the palette for a blowdown flowsheet only when depressuring is enabled
            if (type == "BlowdownFlowsheet")
                return (flowsheet.GetRealValue(":Boolean.428") == 1);

            // Every other flowsheet type may show a palette.
            return true;
        }

        private void ExecuteShowPaletteCommand(object arg)
        {
            // The session is told about the new state before the palette screens are opened or
            // closed, and IsPaletteOpen is re-announced in both branches.
            if (IsPaletteOpen)
            {
                IAppSsn.ShowPalette(false);
                ClosePalette();
            }
            else if (CanExecuteShowPaletteCommand(null))
            {
                IAppSsn.ShowPalette(true);
                OpenPalette();
            }

            OnPropertyChanged("IsPaletteOpen");
        }

        public bool IsPaletteOpen
        {
            get
            {
                // Whenever the palette cannot be shown, it reads as closed even if the session
                // flag is set.
                if (!CanExecuteShowPaletteCommand(null))
                    return false;
                IHysysViewableCreator viewableCreator = UnityContainer.Resolve<IHysysViewableCreator>();
                IHysysViewable flowsheet = viewableCreator.GetViewableFromMoniker(viewableCreator.GetRootViewable(), "Document.0/FlowSht.301");
                // The session flag on the root flowsheet decides the answer, not whether a palette
                // screen is on display; 1 means open.
                return (flowsheet.GetRealValue(":Boolean.427") == 1);
            }
            set
            {
                // Opening is subject to the same check as the command, while closing always tells
                // the session and closes any palette screens.
                if (value)
                {
                    if (CanExecuteShowPaletteCommand(null))
                    {
                        IAppSsn.ShowPalette(true);
                        OpenPalette();
                    }
                }
                else
                {
                    IAppSsn.ShowPalette(false);
                    ClosePalette();
                }
                OnPropertyChanged("IsPaletteOpen");
            }
        }

        public bool CanPaletteOpen
        {
            get
            {
                // Exposes the command's can-execute result for binding; CheckPalette raises the
                // change notification for it.
                return CanExecuteShowPaletteCommand(null);
            }
        }

        /// <summary>
        /// Builds the owner key from the flowsheet name; for example, a name of "COL1" gives
        /// "Flowsheet COL1". Unlike the toggle, it does not update the session flag, and any
        /// failure, such as an unknown handle, is ignored.
        /// </summary>
        public void OpenPaletteForHandle(long handle)
        {
            try
            {
                IHysysViewableCreator creator = UnityContainer.Resolve<IHysysViewableCreator>();
                IHysysViewable flowsheet = creator.GetViewableFromHandle(handle);
                string flowsheetPath = "Flowsheet " + flowsheet.GetTextValue("Name.0");
                OpenPaletteCommon(flowsheetPath, flowsheet);
            }
            catch (Exception)
            {
                //do nothing
            }
        }

        /// <summary>
        /// Uses the root flowsheet by default. When the active screen is a flowsheet view, it uses
        /// that view's flowsheet path and handle instead. Failures are ignored without notice.
        /// </summary>
        private void OpenPalette()
        {
            try
            {
                IHysysViewableCreator viewableCreator = UnityContainer.Resolve<IHysysViewableCreator>();
                IHysysViewable flowsheet = viewableCreator.GetViewableFromMoniker(viewableCreator.GetRootViewable(), "Document.0/FlowSht.301");

                // use the root flowsheet for the palette, unless the active screen is a flowsheet view.  In that 
                // case use the flowsheet shown in that view
                string flowsheetPath = "Flowsheet " + flowsheet.GetTextValue("Name.0");
                if (ActiveDocumentScreen != null && ActiveDocumentScreen is HysysPfdControl)
                {
                    flowsheetPath = (ActiveDocumentScreen.ScreenSubject as HysysPfdScreenSubject).FlowsheetPath;
                    // strip the root prefix to get the relative flowsheet name
                    string flowsheetRoot = "Flowsheet ";
                    string relativePath = flowsheetPath;
                    // For example, "Flowsheet COL1" becomes "COL1", the name the session lookup
                    // expects; a path without the prefix is used as it stands.
                    if (flowsheetPath.StartsWith(flowsheetRoot))
                        relativePath = relativePath.Substring(flowsheetRoot.Length);

                    long handle = IAppSsn.FlowsheetObjectByName(relativePath);
                    // The viewable is fetched again only when the named flowsheet is not the root.
                    if (handle != flowsheet.ViewableHandle())
                        flowsheet = viewableCreator.GetViewableFromHandle(handle);
                }

                OpenPaletteCommon(flowsheetPath, flowsheet);
            }
            catch (Exception)
            {
                //do nothing
            }
        }

        /// <summary>
        /// Shows a palette screen configured for the flowsheet's type, then queues a reconcile and
        /// hooks close handlers onto the palette screens.
        /// </summary>
        private void OpenPaletteCommon(string flowsheetPath, IHysysViewable flowsheet)
        {
            try
            {
                // Set for the duration of ShowScreen, so a palette that closes during that call is
                // not reported to the session as closed by the user.
                _openingPallete = true;
                string pallteType = flowsheet.GetTextValue("FlowsheetType");
                // The four refinery unit types share one configuration: "Reformer" becomes
                // "Refinery", which gives "Refinery_xml".
                if (pallteType == "FCC" ||
                    pallteType == "Hydrocracker" ||
                    pallteType == "Resid Hydroprocessor" ||
                    pallteType == "Reformer")
                    pallteType = "Refinery";
                
                // Only plain "Flowsheet" uses the new-palette factory at 260 wide; every other
                // type, EO and refinery included, uses the older factory at 175 wide.
                if (pallteType != "Flowsheet")
                    ShowScreen(new ShowScreenEventArgs
                    {
                        PaneName = HysysShell.Infrastructure.ScreenFactoryKeys.PaletteScreenFactory,
                        ScreenFactoryKey = HysysShell.Infrastructure.ScreenFactoryKeys.PaletteScreenFactory,
                        InitialLocation = ScreenLocation.InkyColumnAll,
                        InitialSize = new Size(175, 525),
                        ScreenSubject = new BelneLia.RensaVex.Modules.NewHysysPalette.PaletteScreenSubject
                        {
                            OwnerKey = flowsheetPath,
                            Handle = flowsheet.ViewableHandle(),
                            Configuration = pallteType + "_xml"
                        }
                    });
                else
                    ShowScreen(new ShowScreenEventArgs
                    {
                        PaneName = HysysShell.Infrastructure.ScreenFactoryKeys.NewPaletteScreenFactory,
                        ScreenFactoryKey = HysysShell.Infrastructure.ScreenFactoryKeys.NewPaletteScreenFactory,
                        InitialLocation = ScreenLocation.InkyColumnAll,
                        InitialSize = new Size(260, 525),
                        ScreenSubject = new BelneLia.RensaVex.Modules.NewHysysPalette.PaletteScreenSubject
                        {
                            OwnerKey = flowsheetPath,
                            Handle = flowsheet.ViewableHandle(),
                            Configuration = pallteType + "_xml"
                        }
                    });
            }
            catch (Exception ex)
            {
                ExceptionHelper.Log(ex, UnityContainer, SystemEnvironment.ApplicationName, "HysysShellWindow.OpenPalette", true);
            }

            // Reset outside the try, so the flag clears even when ShowScreen throws and the
            // exception is logged.
            _openingPallete = false;

            // Loaded priority is below render and data binding, so CheckPalette runs only after
            // those pending dispatcher operations.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(()=> 
            { 
                 CheckPalette();
            }));

            // New-palette screens are matched only when the legacy EO flag is on; older-factory
            // palette screens always are.
            var palettes = this.SelectScreens(control => (control.ScreenFactoryKey == HysysShell.Infrastructure.ScreenFactoryKeys.PaletteScreenFactory) ||
                                                _legacyEOPalettenEnabled && (control.ScreenFactoryKey == HysysShell.Infrastructure.ScreenFactoryKeys.NewPaletteScreenFactory));
            foreach (ScreenContentControl palette in palettes)
            {
                palette.Closed += new EventHandler(palette_Close);
            }
        }

        private void palette_Close(object sender, EventArgs e)
        {
            // Each handler removes itself, so a screen reports its close at most once through this
            // path.
            var screen = (ScreenContentControl)sender;
            screen.Closed -= new EventHandler(palette_Close);

            // Outside an open operation, a close is treated as the user's, and the session flag is
            // cleared to match.
            if (!_openingPallete)
            {
                //user has manually closed the palette
                IAppSsn.ShowPalette(false);
            }

            OnPropertyChanged("IsPaletteOpen");
        }

        private void ClosePalette()
        {
            // Uses the same screen filter as OpenPaletteCommon.
            var palettes = this.SelectScreens(control => 
                                                (control.ScreenFactoryKey == HysysShell.Infrastructure.ScreenFactoryKeys.PaletteScreenFactory) || 
                                                _legacyEOPalettenEnabled && (control.ScreenFactoryKey == HysysShell.Infrastructure.ScreenFactoryKeys.NewPaletteScreenFactory));
            foreach (ScreenContentControl palette in palettes)
            {
                // The handler is detached before closing, so these deliberate closes do not reach
                // palette_Close; the callers have already told the session.
                palette.Closed -= new EventHandler(palette_Close);
                CloseScreen(palette);
            }
        }
        #endregion //ShowPalette

        /// <summary>
        /// Reconciles the screens with the session flag. When the flag says open but no palette
        /// screen of either kind exists, one is opened. When it says closed, any palette screens
        /// are closed.
        /// </summary>
        internal void CheckPalette()
        {
            if (IsPaletteOpen)
            {
                IEnumerable<ScreenContentControl> screens = this.SelectScreens(x => x is BelneLia.RensaVex.Modules.HysysPalette.HysysPaletteScreen || x is BelneLia.RensaVex.Modules.NewHysysPalette.HysysPaletteScreen); // one should be enough
                if (screens == null || screens.Count() == 0)
                    OpenPalette();
            }
            else
            {
                ClosePalette();
            }
            OnPropertyChanged("CanPaletteOpen");
        }

        internal void ConnectToPalette()
        {
            ForEachScreen(x =>
            {
                // Hooks the close handler onto palette screens of both kinds that are already on
                // display, so a user closing them clears the session flag.
                if (x is BelneLia.RensaVex.Modules.HysysPalette.HysysPaletteScreen || x is BelneLia.RensaVex.Modules.NewHysysPalette.HysysPaletteScreen)
                    x.Closed += new EventHandler(palette_Close);
                //don't connect to any others screens
            });
        }

        #region Event Handlers
        /// <summary>
        /// Deferred at Input priority, so the active document is read when the queued work runs,
        /// not at call time.
        /// </summary>
        internal void CheckDashboard()
        {
            var c1 = this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => 
                {

                    HysysApplication app = this.Application as HysysApplication;
                    if (app != null)
                    {
                        IHysysDocument doc = app.ActiveDocument;
                        if (doc != null && doc.CaseFilePath != null)
                        {
                            // Measurement mode is passed as the energy analysis environment flag,
                            // which stops the case from being opened there.
                            OpenAEACase(doc.CaseFilePath, doc.ActiveMode == ProblemModes.Measurement);

                        }
                    }
                }));
        }

        public void OpenAEACase(string casePath, bool isInEAEnv)
        {
            IEnergyAnalysisAgent agent = 
                (IEnergyAnalysisAgent)UnityContainer.Resolve<IEnergyAnalysisAgent>();
            if (null != agent)
            {
                bool autoRun = agent.IsAutoRun();
                // Both conditions must hold: the document is outside the energy analysis
                // environment and the agent is in auto-run mode; otherwise nothing is published.
                if (!isInEAEnv & autoRun)
                {
                    // DoNotLaunchEA and UpdateTree false ask subscribers to load the case without
                    // starting the wrapper or rebuilding the tree.
                    Belnelia.EnergyAnalysis.UserInterface.DocumentOpenedArgs args = new Belnelia.EnergyAnalysis.UserInterface.DocumentOpenedArgs
                    {
                        OpenedDocumentPath = casePath,
                        UpdateTree = false,
                        State = this.UnityContainer,
                        SimulatorName = "hysys",
                        DoNotLaunchEA = true, //tell aea to not to launch the wrapper after opening the case file.
                    };
                    this.UnityContainer.Resolve<IEventAggregator>().GetEvent<Belnelia.EnergyAnalysis.UserInterface.DocumentOpenedEvent>().Publish(args);
                    UpdateEnergyDashboardView();
                }
            }
        }

        public void SyncEADashboard()
        {
            var c1 = this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => 
            {
                IEnergyAnalysisAgent agent =
                    (IEnergyAnalysisAgent)UnityContainer.Resolve<IEnergyAnalysisAgent>();
                // Acts only when the agent resolves and the energy analysis engine is alive.
                // Turning auto-run on then lets later OpenAEACase calls publish.
                if (null != agent && null != EnergyAnalysisInstance && EnergyAnalysisInstance.IsEnginAlive)
                {
                    agent.TurnOnAutoRunMode();
                    UpdateEnergyDashboardView();
                }
            }));
        }

        #endregion

        #region Petroluem Assay special case
        /// <summary>
        /// Closes every form screen whose subject is exactly HysysFormScreenSubject, subclasses
        /// excluded, with a key starting "Petroleum Assays" in the "Properties" group. If it closed
        /// any, it navigates back once. For example, screens keyed "Petroleum Assays" and
        /// "Petroleum Assays/A1" both close, then one navigation follows.
        /// </summary>
        internal void ReplaceRefsysPetAssays()
        {
            bool closedForm = false;
            foreach (ScreenContentControl screen in SelectScreens(s =>
                {
                    if (s.ScreenSubject != null && 
                        s.ScreenSubject.GetType() == typeof(HysysFormScreenSubject))
                    {
                        HysysFormScreenSubject form = s.ScreenSubject as HysysFormScreenSubject;
                        if (form.Key.StartsWith("Petroleum Assays") && form.NavigationGroupKey == "Properties")
                            return true;
                    }
                    return false;
                }))
            {
                CloseScreen(screen);
                closedForm = true; 
            }

            if (closedForm)
                NavigateTo("Properties!Petroleum Assays", false);
        }
        #endregion

        #region FindObject
        public ICommand FindObject
        {
            get
            {
                if (_findObject == null)
                {
                    _findObject = new DelegateCommand<object>(ExecuteFindObject);
                }
                return _findObject;
            }
        }

        private void ExecuteFindObject(object arg)
        {
            // Outside the simulation and equipment analysis environments the command does nothing.
            if (IsSimulationEnvironment(arg) || IsEquipmentAnalysisEnvironment(arg))
                IAppSsn.SendMsgToSession("Document.0:FindObject");
        }

        public void ExecuteFindObject(object sender, ExecutedRoutedEventArgs e)
        {
            // Adapts the routed command handler, passing the sender as the command argument.
            ExecuteFindObject(sender);
        }
        #endregion

        #region AboutApp
        public ICommand AboutAppCommand
        {
            get
            {
                if (_aboutAppCommand == null)
                {
                    _aboutAppCommand = new DelegateCommand<object>(ExecuteAboutAppCommand);
                }
                return _aboutAppCommand;
            }
        }

        private void ExecuteAboutAppCommand(object arg)
        {
            Cursor cur = Cursor;
            // The wait cursor shows only for as long as the session call takes, and the previous
            // cursor is restored afterwards.
            Cursor = Cursors.Wait;
            IAppSsn.SendMsgToSession("About");
            Cursor = cur;
        }
        #endregion

        #region Clipboard Handlers

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            // A flowsheet view gets the WPF routed command aimed at it, and only if it can run it.
            // Any other screen gets a synthesized Ctrl+C sent to the focused control. The event is
            // marked handled either way, so it stops here.
            if (ActiveDocumentScreen is HysysPfdControl)
            {
                if (ApplicationCommands.Copy.CanExecute(null, ActiveDocumentScreen))
                {
                    ApplicationCommands.Copy.Execute(null, ActiveDocumentScreen);
                }
            }
            else
            {
                System.Windows.Forms.SendKeys.SendWait("^c");
            }
            e.Handled = true;
        }

        private void Paste_Click(object sender, RoutedEventArgs e)
        {
            // Same routing as Copy_Click, using Paste and Ctrl+V.
            if (ActiveDocumentScreen is HysysPfdControl)
            {
                if (ApplicationCommands.Paste.CanExecute(null, ActiveDocumentScreen))
                {
                    ApplicationCommands.Paste.Execute(null, ActiveDocumentScreen);
                }
            }
            else
            {
                System.Windows.Forms.SendKeys.SendWait("^v");
            }
            e.Handled = true;
        }

        private void Cut_Click(object sender, RoutedEventArgs e)
        {
            // Same routing as Copy_Click, using Cut and Ctrl+X.
            if (ActiveDocumentScreen is HysysPfdControl)
            {
                if (ApplicationCommands.Cut.CanExecute(null, ActiveDocumentScreen))
                {
                    ApplicationCommands.Cut.Execute(null, ActiveDocumentScreen);
                }
            }
            else
            {
                System.Windows.Forms.SendKeys.SendWait("^x");
            }
            e.Handled = true;
        }
        #endregion

        #endregion //Commands
    }
}
