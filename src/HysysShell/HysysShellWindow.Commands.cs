/*
 * Serves as the window's command and service layer: it answers close-view requests, opens and
 * reloads flowsheet and form screens, and exposes ribbon commands that forward work to the
 * application, the active document or the session through IAppSsn. OnCloseView reads an XML close
 * request and either closes the dialog on top of the _activeModalDilaog stack or closes the
 * matching document screens, using the _closingModal flag to block re-entry. Flowsheet requests
 * from DisplayFlowsheet and ExecuteShowFlowsheetCommand both go through ShowFlowsheetScreen, which
 * builds the ShowScreen arguments. Commands are created lazily on first property read and cached
 * in fields, so RaiseCanExecuteChanged only reaches commands that already exist. Dirty, script and
 * units state is read and written as session spec values rather than held locally.
 */
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.RensaVex.Modules.HysysFlowsheet;
using BelneLia.RensaVex.WpfForms.HysysODFViews;
using BelneLia.LanroVex.MMControls;
using BelneLia.Visualisation.CommonShell;
using HysysShell.Infrastructure;
using Infragistics.Windows.DockManager;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using BelneLia.AspenCxs;

namespace HysysShell
{
    public partial class HysysShellWindow: CommonShellWindow, IDialogManager
    {
        /////////////////////////////////////ODF HYSYS SERVICES//////////////////////////////////////////
        public bool OnCloseView(string xmlCloseView)
        {
            // Stays false unless a screen or dialog is actually closed, so callers learn whether
            // the request had any effect. When a modal dialog is open, the request is checked
            // against the top of the stack; otherwise it is applied to docked and floating
            // screens.
            var result = false; 
            if (_activeModalDilaog.Count > 0)
            {
                if (!string.IsNullOrEmpty(xmlCloseView))
                {
                    // The string is parsed as a single element fragment, and only its attributes
                    // are read. A null or empty string skips the checks and goes straight to
                    // closing the top modal dialog.
                    using (var reader = new XmlTextReader(xmlCloseView, XmlNodeType.Element, null))
                    {
                        // Any exception while parsing, including a viewable attribute that is not
                        // a number, is discarded and execution falls through to closing the top
                        // modal dialog, the same as if no checks had run.
                        try
                        {
                            reader.Read();
                            var view = reader.GetAttribute("view");
                            // Convert.ToInt64 turns a missing viewable attribute into 0, and 0 is
                            // treated below as "no specific object", so the viewable-specific
                            // branches are skipped.
                            var viewable = Convert.ToInt64(reader.GetAttribute("viewable"), CultureInfo.InvariantCulture);

                            // A wildcard view on a real object is announced as a deletion of that
                            // object, whether or not it belongs to the modal dialog.
                            if (viewable != 0 && view == "*")
                            {
                                EventAggregator.GetEvent<ObjectDeleteEvent>().Publish(new ObjectDeleteEventArgs("", "", "") { Handle = viewable });
                            }

                            // The request names some other object than the one behind the modal
                            // dialog, so the dialog itself stays open. Only non-modal screens of
                            // that object are affected, and only when view is "*"; any other view
                            // returns false with nothing closed.
                            if (viewable != 0 && viewable != _activeModalDilaog.Peek().Viewable)
                            {
                                if (view == "*")
                                {
                                    EventAggregator.GetEvent<ObjectDeleteEvent>().Publish(new ObjectDeleteEventArgs("", "", "") { Handle = viewable });

                                    // remove all views of view that are not modal  
                                    var prevCount = SelectScreens(x => true).Count();
                                    // One pass closes every form host, native form and PFD control
                                    // bound to the viewable. The form host is matched with a null
                                    // name, so the name attribute plays no part here.
                                    this.CloseScreens(x =>
                                    {
                                        if ((x is HysysFormContentHost && (x as HysysFormContentHost).Matches(view, viewable, null)) ||
                                            (x is HysysNativeForm && (x as HysysNativeForm).Matches(view, viewable)) ||
                                            (x is HysysPfdControl && (x as HysysPfdControl).Matches(viewable)))
                                        {
                                            return true;
                                        }
                                        return false;
                                    }
                                        );
                                    // Comparing screen counts before and after tells whether
                                    // anything was closed. For example, 5 screens before and 3
                                    // after gives true.
                                    result = SelectScreens(x => true).Count() < prevCount;
                                }

                                return result;
                            }

                            // A named view only closes the modal dialog when it is the default
                            // view of the ODF form shown in that dialog. For example, view
                            // "Design" against NodeDefaultView "Worksheet" returns false and
                            // leaves the dialog open.
                            if (!string.IsNullOrEmpty(view) &&
                                   view !=
                                   "*")
                            {
                                var screen =
                                    Infragistics.Windows.Utilities.GetDescendantFromType<HysysODFFormViews>(_activeModalDilaog.Peek().Window, false, null);
                                if (screen != null)
                                {
                                    var vm = screen.ViewModel as HysysODFFormViews_ViewModel;
                                    if (vm != null && vm.NodeDefaultView != view)
                                    {
                                        return result;
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // Closing the window can call back into this method, and the flag turns such a
                // nested call into a no-op that returns false. The flag is reset after the try, so
                // a failure while closing does not leave it set.
                if (_closingModal == false)
                {
                    _closingModal = true;

                    try
                    {
                        // A pending timer on the dialog is stopped and dropped before the window
                        // closes, so it cannot fire against a closed dialog.
                        if (_activeModalDilaog.Peek().Timer != null)
                        {
                            _activeModalDilaog.Peek().Timer.Stop();
                            _activeModalDilaog.Peek().Timer = null;
                        }

                        // dialog_Closing is detached first, so the close started here does not run
                        // the handler used for user-initiated closes.
                        _activeModalDilaog.Peek().Window.Closing -=
                            dialog_Closing;
                        // Marks the ODF form as closing by request before Close runs, so the form
                        // can tell this close apart from one the user started.
                        CloseViewCalled(_activeModalDilaog.Peek().Window);

                        _activeModalDilaog.Peek().Window.Close();

                        // The result is set before OnClosed runs, so an exception in OnClosed
                        // still reports the dialog as closed.
                        result = true;

                        // Searches the whole subtree for a view-model container and notifies it
                        // after the window has closed; a window without one is skipped.
                        var viewModel = Infragistics.Windows.Utilities.GetDescendantFromType<MMViewModelContainer>(_activeModalDilaog.Peek().Window, true, null);

                        if (viewModel != null)
                        {
                            viewModel.OnClosed();
                        }
                    }
                    catch (Exception)
                    {
                    }

                    _closingModal = false;
                }
            }
            else
            {
                // With no modal dialog open, the request applies to the docked and floating
                // screens. A null or empty request closes nothing and returns false.
                if (!string.IsNullOrEmpty(xmlCloseView))
                {
                    using (var reader = new XmlTextReader(xmlCloseView, XmlNodeType.Element, null))
                    {
                        try
                        {
                            reader.Read();
                            var view = reader.GetAttribute("view");
                            var viewableName = reader.GetAttribute("name");
                            var viewable = Convert.ToInt64(reader.GetAttribute("viewable"), CultureInfo.InvariantCulture);

                            // Requests flagged modal="true" are meant for a modal dialog, so with
                            // none open they are ignored and return false.
                            var modal = reader.GetAttribute("modal");
                            if (modal == "true")
                            {
                                return result;
                            }

                            // The wildcard closes every screen of the object in three passes, one
                            // per screen type. Only here is the name attribute passed to the
                            // form-host match.
                            if (view == "*")
                            {
                                EventAggregator.GetEvent<ObjectDeleteEvent>().Publish(new ObjectDeleteEventArgs("", "", "") { Handle = viewable });

                                // remove all views of view that are not modal  
                                var prevCount = SelectScreens(x => true).Count();
                                this.CloseScreens(x => x is HysysFormContentHost &&
                                                       (x as HysysFormContentHost).Matches(view, viewable, viewableName));
                                this.CloseScreens(x => x is HysysNativeForm &&
                                                       (x as HysysNativeForm).Matches(view, viewable));
                                this.CloseScreens(x => x is HysysPfdControl &&
                                                       (x as HysysPfdControl).Matches(viewable));
                                result = SelectScreens(x => true).Count() < prevCount;
                            }
                            else
                            {
                                // remove exact view (if it is a hysys form)
                                var activeView = ActiveDocumentScreen as HysysFormContentHost;
                                // An empty view is widened to "*", so an unnamed request still
                                // matches the active form host for the same viewable.
                                var activeViewName = view;
                                if (string.IsNullOrEmpty(activeViewName))
                                {
                                    activeViewName = "*";
                                }

                                // The active document screen is tried first; when it matches, only
                                // that screen is closed and the others are left open.
                                if (activeView != null && activeView.Matches(activeViewName, viewable, null))
                                {
                                    // CloseViewCalled expects an ODF form inside the host, and an
                                    // exception raised there is discarded by the surrounding
                                    // catch.
                                    CloseViewCalled(activeView);
                                    this.CloseScreen(activeView);
                                    result = true;
                                }
                                else
                                {
                                    // remove only exact matches within the same viewable  
                                    if (!string.IsNullOrEmpty(view) &&
                                        view !=
                                        "*")
                                    {
                                        // When the active screen does not match, every form host
                                        // or native form showing exactly this view of this
                                        // viewable is closed. An empty view closes nothing here.
                                        var prevCount = SelectScreens(x => true).Count();
                                        this.CloseScreens(x => x is HysysFormContentHost &&
                                                               (x as HysysFormContentHost).Matches(view, viewable,
                                                                   null) || x is HysysNativeForm &&
                                                               (x as HysysNativeForm).Matches(view, viewable));
                                        result = SelectScreens(x => true).Count() < prevCount;
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            // Requests that are not handled in any branch, such as an empty view with no matching
            // active form, end here with false.
            return result;
        }

        /// <summary>
        /// Finds the first ODF form view in the container and sets its InCloseView flag. The result
        /// is not checked for null, so both callers run it inside try blocks.
        /// </summary>
        private void CloseViewCalled(DependencyObject container)
        {
            var screen =
                Infragistics.Windows.Utilities.GetDescendantFromType<HysysODFFormViews>(container, false, null);
            screen.InCloseView = true;
        }
        /////////////////////////////////////End OF ODF HYSYS SERVICES//////////////////////////////////////////


        /// <summary>
        /// Reload all active PFDs by closing and reopening them.
        /// </summary>
        public void ReloadActivePFDs()
        {
            // Visible PDFs and their subjects are collected first and reopened afterwards, so the
            // screen collection is not changed while ForEachScreen is walking it. The two lists
            // share indexes.
            var screensToReopen = new List<HysysPfdControl>();
            var SSToReopen = new List<ScreenSubject>();
            ForEachScreen(screen =>
            {
                if (screen is HysysPfdControl && screen.IsVisible)
                {
                    screensToReopen.Add(screen as HysysPfdControl);
                    // The subject is kept before the control is closed, because the reopened
                    // screen is built from it by the flowsheet factory.
                    SSToReopen.Add(screen.ScreenSubject);
                }
            });
            for (int i = 0; i < screensToReopen.Count; i++)
            {
                CloseScreen(screensToReopen[i]);
                // Each screen is reopened immediately after it is closed, so PFDs come back in the
                // order they were found.
                ShowScreen(ScreenFactoryKeys.FlowsheetScreenFactory, SSToReopen[i]);
            }
        }

        #region File Commands
        private void FileDefaultNewCommand(object sender, RoutedEventArgs e)
        {
            NewFile();
        }
        private void FileDefaultOpenCommand(object sender, RoutedEventArgs e)
        {
            OpenOtherFile();
        }
        private void FileDefaultCloseCase(object sender, RoutedEventArgs e)
        {
            ((HysysApplication)this.Application).FileCloseCase.Execute(null);
        }

        private void DefaultExcelReport(object sender, RoutedEventArgs e)
        {
            // Only runs the report when the active document is a HysysDocument; otherwise nothing
            // happens.
            var doc = ((HysysApplication)this.Application).ActiveDocument as HysysDocument;
            if (doc != null)
            {
                doc.ExcelReport.Execute(null);
            }
        }

        /// <summary>
        /// Calls either the Hysys Normal Form PrintCommand if a Window is opened
        /// Or the PFD PrintCommand if a PFD window is opened.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DefaultPrintCommand(object sender, RoutedEventArgs e)
        {
            // Only PFD controls and form hosts have a print command. Any other active screen, or
            // no active screen at all, makes this a no-op.
            if (ActiveDocumentScreen != null)
            {
                if (ActiveDocumentScreen is HysysPfdControl)
                {
                    ((HysysPfdControl)ActiveDocumentScreen).PrintCommand.Execute(null);
                }
                else if (ActiveDocumentScreen is HysysFormContentHost)
                {
                    ((HysysFormContentHost)ActiveDocumentScreen).PrintCommand.Execute(null);
                }
            }
        }

        #endregion

        #region FlowsheetCommand

        /// <summary>
        /// Returns a command that causes display of the current flowsheet window.
        /// </summary>
        public ICommand ShowFlowsheetCommand
        {
            get
            {
                // Created once and reused, so bound controls and later RaiseCanExecuteChanged
                // calls act on the same command instance.
                if (_showFlowsheetCommand == null)
                {
                    _showFlowsheetCommand = new DelegateCommand<object>(ExecuteShowFlowsheetCommand, CanExecuteShowFlowsheetCommand);
                }
                return _showFlowsheetCommand;
            }
        }

        /// <summary>
        /// Returns true if the simulation environment is active and there is an active document
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private bool CanExecuteShowFlowsheetCommand(object arg)
        {
            // Requires an active document and either the simulation or the equipment-analysis
            // environment; anything else disables the command.
            if (!HasActiveDocument(null))
            {
                return false;
            }

            //Only show Flowsheet Ribbon when in Simulation environment
            if (!IsSimulationEnvironment(null) && !IsEquipmentAnalysisEnvironment(null))
            {
                return false;
            }
            return true;
        }

        public bool CanShowFlowsheet
        {
            // Gives non-command callers the same test that the command's CanExecute uses.
            get { return CanExecuteShowFlowsheetCommand(null); }
        }

        public void DisplayFlowsheet(string flowPath, bool newTab, ShowScreenReuseOptions aReuseScreenOption = ShowScreenReuseOptions.CreateNew)
        {
            // Nothing is shown without an active document or while the case is closing.
            if (!HasActiveDocument(null) || this.ClosingCase)
            {
                return;
            }

            // A "Calibration " prefix is 12 characters, so Substring(12) keeps the object name.
            // For example, "Calibration R1" gives the object name "R1" and the form key "R1
            // Calibration".
            if (flowPath.StartsWith("Calibration "))
            {
                string aspenHyCalKnumName = flowPath.Substring(12);
                string calibrationKey = flowPath.Substring(12) + " Calibration";

                //Check to see whether this calibration is already in a tab of its own and if so just return
                if (ActiveDocumentScreen != null &&
                    ActiveDocumentScreen.ScreenFactoryKey ==
                    ScreenFactoryKeys.HysysFormContentFactory &&
                    ((HysysFormScreenSubject)ActiveDocumentScreen.ScreenSubject).Key == calibrationKey)
                {
                    return;
                }
                DisplayRefineryReactorCalibrationForm(calibrationKey, IAppSsn.FlowsheetObjectByName(aspenHyCalKnumName));
            }
            else
            {
                if (ActiveDocumentScreen != null &&
                    ActiveDocumentScreen.ScreenFactoryKey ==
                    ScreenFactoryKeys.FlowsheetScreenFactory)
                {
                    // The cast assumes every flowsheet-factory screen has a HysysPfdScreenSubject.
                    // When the active PFD already shows this path, the call is a no-op.
                    if (((HysysPfdScreenSubject)ActiveDocumentScreen.ScreenSubject).FlowsheetPath == flowPath)
                    {
                        return;
                    }

                    ((HysysPfdControl) ActiveDocumentScreen).FocusWorkAround();
                }

                // DisplayFlowsheet always supplies a reuse option, CreateNew by default, so
                // ShowFlowsheetScreen never picks one itself on this path.
                this.ShowFlowsheetScreen(flowPath, aReuseScreenOption, newTab);
            }
        }

        public void DisplayRefineryReactorCalibrationForm(string calibrationKey, long flowSheetHandle)
        {
            // The form is opened with the flowsheet handle and the view name "Calibration", and
            // the key is used as form key, header and subject key alike.
            var oPropSet = new Dictionary<string, object>
                              {{"handle", flowSheetHandle}, {"view", "Calibration"}};
            var subject = new HysysFormScreenSubject
                              {
                                  Key = calibrationKey,
                                  ShowFormArgs = new ShowFormEventArgs(oPropSet)
                                                     {
                                                         FormKey = calibrationKey,
                                                         FormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                                                         Header = calibrationKey
                                                     },
                                  IsCalibration = true
                              };
            this.ShowODFForm(calibrationKey, subject, false, ShowScreenReuseOptions.ReuseExistingActive);
        }

        /// <summary>
        /// Displays the flowsheet view associated with the active flowsheet.
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteShowFlowsheetCommand(object arg)
        {
            //Close any existing calibration forms since they output to Excel
            var calibrationscreens = SelectScreens(
               (x) =>
               x.ScreenSubject is HysysFormScreenSubject &&
               ((HysysFormScreenSubject)x.ScreenSubject).IsCalibration);
            // The selection is copied with ToList before closing, because each close removes a
            // screen from the set being enumerated. If any close is cancelled, the flowsheet is
            // not shown and the remaining calibration forms stay open.
            if (calibrationscreens != null)
            {
                foreach (var calibrationscreen in calibrationscreens.ToList())
                {
                    var cancelEventArgs = new CancelEventArgs();
                    CloseScreen(calibrationscreen, cancelEventArgs);
                    if (cancelEventArgs.Cancel)
                    {
                        return;
                    }
                }
            }

            // A handle of 0 means there is no current flowsheet, and then nothing is shown.
            var flowsheetHandle = IAppSsn.CurrentFlowsheetObject();
            if (flowsheetHandle != 0)
            {
                var flowsheetName =
                    ((HysysTextVariable)
                     new HysysTextVariable(
                         Container, flowsheetHandle, "Name")).Value as
                    string;
                // No reuse option is passed, so ShowFlowsheetScreen reuses the active flowsheet
                // tab if any flowsheet screen exists, and otherwise opens a new tab.
                ShowFlowsheetScreen("Flowsheet " + flowsheetName);
            }
        }

        private void ShowFlowsheetScreen(string flowPath, ShowScreenReuseOptions? reuseExistingOption = null,
                                         bool newTab = false)
        {
            // Defaults are applied only when the caller gave neither a reuse option nor newTab.
            // With an existing flowsheet screen the choice is ReuseExistingActive; with none,
            // newTab becomes true and no reuse option is set.
            if (!(reuseExistingOption.HasValue || newTab))
            {
                // The factory key comparison ignores case, so any flowsheet screen counts no
                // matter how its key is cased.
                if (FindScreen(x => string.Equals(x.ScreenFactoryKey, ScreenFactoryKeys.FlowsheetScreenFactory,
                                                  StringComparison.InvariantCultureIgnoreCase)) != null)
                {
                    reuseExistingOption = ShowScreenReuseOptions.ReuseExistingActive;
                }
                if (!reuseExistingOption.HasValue)
                    newTab = true;
            }

            ShowScreen(new ShowScreenEventArgs
                           {
                               ReuseExisting = reuseExistingOption,
                               ScreenFactoryKey = ScreenFactoryKeys.FlowsheetScreenFactory,
                               InitialLocation = ScreenLocation.Document,
                               CreateNewTab = newTab,
                               ScreenSubject = new HysysPfdScreenSubject(flowPath)
                           });
        }
        #endregion

        #region Close all forms Command

        public ICommand CloseAllForms
        {
            get
            {
                if (_closeAllForms == null)
                {
                    _closeAllForms = new DelegateCommand<object>(ExecuteCloseAllForms);
                }
                return _closeAllForms;
            }
        }

        private void ExecuteCloseAllForms(object arg)
        {
            // Only screens in the document area or floating are closed; screens in docked panes
            // stay open. Screens that cancel their close are left to CloseScreens.
            CloseScreens(x => x != null && (XamDockManager.GetPaneLocation(x) == PaneLocation.Document ||
                                            XamDockManager.GetPaneLocation(x) == PaneLocation.Floating));
        }
        #endregion

        #region NewUtilityCommandts

        public ICommand CreateNewUtilityCommand
        {
            get
            {
                if (_createNewUtilityCommand == null)
                {
                    _createNewUtilityCommand = new DelegateCommand<object>(ExecuteCreateNewUtilityCommand);
                }
                return _createNewUtilityCommand;
            }
        }

        private void ExecuteCreateNewUtilityCommand(object arg)
        {
            // Without an active document, while the case is closing, or with an argument that is
            // not a non-empty string, no message is sent.
            if (!HasActiveDocument(null) || this.ClosingCase)
            {
                return;
            }

            var currentMsg = arg as string;
            if (string.IsNullOrEmpty(currentMsg))
            {
                return;
            }

            var sendToSession = true;
            if (ActiveDocumentScreen != null &&
                ActiveDocumentScreen.ScreenFactoryKey ==
                ScreenFactoryKeys.FlowsheetScreenFactory)
            {
                // A message with exactly two space-separated parts, whose second part is one of
                // the listed utility names, is rewritten into a CreateUtility message to the PFD
                // manager of the flowsheet. For example, "X HydrateUtilityObject" becomes the PFD
                // manager path followed by "CreateUtility HydrateUtilityObject".
                var msgParts = currentMsg.Split(' ');
                if (msgParts.Count() == 2 && !string.IsNullOrEmpty(msgParts[1]) &&
                    (msgParts[1] == "BPTableUtilityObject" ||
                     msgParts[1] == "CO2FreezeUtilityObject" ||
                     msgParts[1] == "ColdPropertyUtilityObject" ||
                     msgParts[1] == "CriticalPropertyUtilityObject" ||
                     msgParts[1] == "EnvelopeUtilityObject" ||
                     msgParts[1] == "HydrateUtilityObject" ||
                     msgParts[1] == "MasterPhaseEnvelopeUtilityObject" ||
                     msgParts[1] == "PetAssayTableUtilityObject" ||
                     msgParts[1] == "PropertyTableObject" ||
                     msgParts[1] == "UserPropertyUtilityObject" ||
                     msgParts[1] == "MercuryUtilObject"))
                {
                    // Clearing the flag makes sure only the rewritten message is sent, not the
                    // original as well.
                    sendToSession = false;
                    currentMsg = "Document.0/FlowShtObject.301/PFDMgr.400:CreateUtility " + msgParts[1];
                    IAppSsn.SendMsgToSession(currentMsg);
                }
            }
            // Every other message, and every message sent while the active screen is not a
            // flowsheet, is forwarded unchanged.
            if (sendToSession)
            {
                IAppSsn.SendMsgToSession(currentMsg);
            }
        }
        #endregion

        #region Version Compare Command

        public ICommand VersionCompareCommand
        {
            get
            {
                // Same lazy creation as the other commands, written with the null-coalescing
                // assignment.
                return _versionCompareCommand ??
                       (_versionCompareCommand = new DelegateCommand<object>(ExecuteVersionCompareCommand,
                                                                             CanExecuteVersionCompareCommand));
            }
        }

        /// <summary>
        /// Retrieves the AVCA Remote Launcher Guid
        /// </summary>
        /// <returns></returns>
        private Guid getAVCARemoteLauncherGuid()
        {
            // The same class id is used by the registry check in CanExecuteVersionCompareCommand
            // and by the COM activation in ExecuteVersionCompareCommand, so both always refer to
            // the same class.
            return new Guid("17AAF0C1-9254-4C1E-9B9C-3629BB482F95");
        }

        /// <summary>
        /// Executes version compare.
        /// </summary>
        /// <param name="arg">The argument.</param>
        private void ExecuteVersionCompareCommand(object arg)
        {
            try
            {
                // Resolves the COM class by id, creates an instance, and calls its Start method
                // through reflection with the literal "HYSYS" and the current CxsCase from the
                // container.
                Type remoteLauncherType = Type.GetTypeFromCLSID(getAVCARemoteLauncherGuid());
                if (remoteLauncherType != null)
                {
                    object remoteLauncher = Activator.CreateInstance(remoteLauncherType);
                    MethodInfo startMethod = remoteLauncherType.GetMethod("Start");
                    CxsCase currentCxsCase = UnityContainer.Resolve<CxsCase>();
                    if (startMethod != null)
                    {
                        startMethod.Invoke(remoteLauncher, new object[] {"HYSYS", currentCxsCase});
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Disables this view unless an AVCA version is registered with the current version of Hysys.
        /// </summary>
        /// <param name="arg">The argument.</param>
        /// <returns></returns>
        private bool CanExecuteVersionCompareCommand(object arg)
        {
            try
            {
                // Enabled only with an active document and a registered COM class for the launcher
                // id.
                if (!HasActiveDocument(arg))
                {
                    return false;
                }

                var remoteLauncherInfo = Registry.ClassesRoot.OpenSubKey("CLSID");
                if (remoteLauncherInfo != null)
                {
                    // The "B" format wraps the id in braces, which is how class ids are named as
                    // keys under the registry's CLSID branch.
                    string remoteLauncherGuid = getAVCARemoteLauncherGuid().ToString("B");
                    var remoteLauncher = remoteLauncherInfo.OpenSubKey(remoteLauncherGuid);
                    return remoteLauncher != null;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
        #endregion

        #region Edit Compound File Command

        public ICommand EditCompoundFileCommand
        {
            get
            {
                if (_editCompoundFileCommand == null)
                {
                    _editCompoundFileCommand = new DelegateCommand<object>(ExecuteEditCompoundFileCommand, CanExecuteEditCompoundFileCommand);
                }
                return _editCompoundFileCommand;
            }
        }

        /// <summary>
        /// Forwards to the active HysysDocument; without one the command does nothing.
        /// </summary>
        private void ExecuteEditCompoundFileCommand(object arg)
        {
            var application = Application as HysysApplication;
            if (application != null)
            {
                var hysysDocument = application.ActiveDocument as HysysDocument;
                if (hysysDocument != null)
                    hysysDocument.EditCompoundFile();
            }
        }

        private bool CanExecuteEditCompoundFileCommand(object arg)
        {
            var application = Application as HysysApplication;
            bool visible = false;

            if (application != null)
            {
                var hysysDocument = application.ActiveDocument as HysysDocument;
                if (hysysDocument != null)
                {
                    // Visible only when the compound file name ends with ".hscz", compared without
                    // regard to case, so "Case.HSCZ" also qualifies.
                    if ((hysysDocument.CompoundDocFileName != null) && (hysysDocument.CompoundDocFileName.EndsWith(".hscz", true, CultureInfo.InvariantCulture)))
                    {
                        visible = true;
                    }
                }
            }

            return visible;
        }

        /// <summary>
        /// Makes bound controls query CanExecute again, for example after the compound file name
        /// changes. Nothing happens if the command has not been created yet.
        /// </summary>
        public void RaiseCanExecuteCompoundDocFile()
        {
            if (_editCompoundFileCommand != null)
            {
                _editCompoundFileCommand.RaiseCanExecuteChanged();
            }
        }
        #endregion

        public void ShowCustomizeTabAfterCloseCase()
        {
            // Only a collapsed tab is made visible; a tab that is Hidden stays hidden.
            if (Customize.Visibility == Visibility.Collapsed)
            {
                Customize.Visibility = Visibility.Visible;
            }
        }

        #region Document Dirty flag related methods

        public bool IsAppDirty
        {
            get
            {
                // The dirty state is read from the session on every access, and the field only
                // keeps the latest value. Any non-zero spec value counts as dirty.
                _Isdirty = IAppSsn.GetSpecValueFromSession("Document.0:Boolean.314") == 0.0 ? false : true;

                return _Isdirty;
            }
        }

        private void OnEASetDocumentDirtyEvent(EventArgs e)
        {
            // The event always marks the document dirty; nothing in this code clears it.
            SetDocumentDirty(true);
        }

        private void SetDocumentDirty(bool dirty)
        {
            // The flag is written as a number to the same spec that IsAppDirty reads: 1 for dirty,
            // 0 for clean.
            double val = dirty ? 1:0;
    
            IAppSsn.SendSpecToSession("Document.0:Boolean.314",val);
        }
        #endregion

        #region ScriptMgr interface
        /// <summary>
        /// Returns a command that calls IAppSSn.SendMsgToSession( "ScriptMgr.100:View");
        /// </summary>
        public ICommand ShowScriptMgrCommand
        {
            get
            {
                if (_showScriptMgrCommand == null)
                {
                    _showScriptMgrCommand = new DelegateCommand<object>(ExecuteShowScriptMgrCommand);
                }
                return _showScriptMgrCommand;
            }
        }

        /// <summary>
        /// Opens the ScriptMgr window
        /// Command handler for ShowScriptMgrCommand
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteShowScriptMgrCommand(object arg)
        {
            // Opening the script manager is left to the session; the shell only sends the message.
            IAppSsn.SendMsgToSession("ScriptMgr.100:View");
        }

        /// <summary>
        /// Called when the next button in the StatusBar is clicked.
        /// The call eventually gets passed to ControlFrame which will do what it has to do based on the buttons state.
        /// </summary>
        public void ScriptMgrNextCommand()
        {
            IAppSsn.SendMsgToSession("ScriptMgr.100:WPFNextCommand");
        }

        /// <summary>
        /// Used by the MainWindow's StatusTextPrefix property to bind to the prefix "Script Recording" etc text
        /// </summary>
        public string StatusTextPrefix
        {
            get
            {
                // Recording takes precedence over playback; when neither is active the prefix is
                // empty.
                if (IsScriptMgrRecording())
                    return BelneLia.RensaVex.Localization.Properties.Resources.ScriptRecording;
                if (IsScriptMgrPlayingback())
                    return BelneLia.RensaVex.Localization.Properties.Resources.ScriptPlayingBack;

                return "";
            }
        }

        /// <summary>
        /// Calls the ScriptManager Boolean property 201 (isRecoding._bo)
        /// </summary>
        /// <returns></returns>
        public bool IsScriptMgrRecording()
        {
            var mIsRecording = IAppSsn.GetSpecValueFromSession("ScriptMgr.100:Boolean.201");
            // The double is truncated before the test, so only values of magnitude 1 or more
            // count. For example, 0.5 gives false.
            if ((int)mIsRecording != 0)
                return true;
            return false;

        }

        /// <summary>
        /// Calls the ScriptMgrName.Boolean 202 (IsPlayingBack._bo)
        /// </summary>
        /// <returns></returns>
        public bool IsScriptMgrPlayingback()
        {
            var mIsPlaying = IAppSsn.GetSpecValueFromSession("ScriptMgr.100:Boolean.202");
            // Uses the same truncation rule as IsScriptMgrRecording.
            if ((int)mIsPlaying != 0)
                return true;
            return false;
        }
        #endregion

        #region MacroEditor interface
        /// <summary>
        /// Returns a command that calls IAppSSn.SendMsgToSession( "UserVarManager.100:ViewMacroEditor");
        /// </summary>
        public ICommand ShowMacroEditorCommand
        {
            get
            {
                if (_showMacroEditorCommand == null)
                {
                    _showMacroEditorCommand = new DelegateCommand<object>(ExecuteShowMacroEditorCommand);
                }
                return _showMacroEditorCommand;
            }
        }

        private void ExecuteShowMacroEditorCommand(object arg)
        {
            // Opening the macro editor is left to the session; the shell only sends the message.
            IAppSsn.SendMsgToSession("UserVarManager.100:ViewMacroEditor");
        }
        #endregion

        #region Units Sets

        public HysysVariable UnitsSets
        {
            get
            {
                if (_unitsSets == null)
                {
                    // Returns null until the session has started and keeps nothing, so a later
                    // read tries again. Once built, the variable is cached for the rest of the
                    // window's life.
                    if (!IAppSsn.SessionStarted())
                    {
                        return null;
                    }

                    var holder = UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable();
                    // The integer variable is bound to the handle of the ConfigMgr object attached
                    // to the root viewable.
                    var configmgr = holder.GetAttachedObject("ConfigMgr.100", false);
                    _unitsSets = new HysysIntegerVariable(UnityContainer, configmgr.ViewableHandle(), "Enum.100");
                }
                return _unitsSets;
            }
        }
        #endregion
    }
}
