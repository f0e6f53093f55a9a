/*
 * Extends the shell window with simulation menu actions, option dialogs, help display and keyboard
 * handling. Menu handlers first check that the active document is in simulation mode. They then
 * either hand off to an active flowsheet control, send a text message to the session through
 * IAppSsn, or open a form screen through ShowODFFloatingForm. Option properties lazily bind
 * variables on the root viewable's attached configuration object, and cache them only once a
 * session has started. Key handling forwards arrow and Tab keys to focused elements hosted in
 * other HwndSources, and tracks two-key Ctrl+Shift chords in the shared _startchord field, which
 * every key-up resets.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using BelneLia.RensaVex.Modules.InContextGuidance;
using Microsoft.Practices.Composite.Presentation.Commands;
using System.Windows.Threading;
using HysysShell.Infrastructure;

namespace HysysShell {
    using BelneLia.RensaVex.Localization;
    using BelneLia.RensaVex.Infrastructure;
    using BelneLia.RensaVex.Infrastructure.Events;
    using BelneLia.RensaVex.Modules.HysysApplication;
    using BelneLia.RensaVex.Modules.HysysFlowsheet;
    using BelneLia.RensaVex.Modules.Dialogs;
    using BelneLia.LanroVex.MMControls;
    using BelneLia.Visualisation.CommonShell;
    using System.Collections.Generic;
    using System.Windows;
    using BelneLia.AspenCxs;

    public partial class HysysShellWindow : CommonShellWindow, IDialogManager {
        /// <summary>
        /// Routed-command handler. Outside simulation mode it returns without marking the event
        /// handled. The type test is exact, so a subclass of HysysPfdControl is not delegated to
        /// and falls through to the session message instead.
        /// </summary>
        public void ExecuteAddTraySizingUtility(object sender, ExecutedRoutedEventArgs e) {
            if (!IsSimulationEnvironment(null)) {
                return;
            }

            if (ActiveDocumentScreen != null && ActiveDocumentScreen.GetType() == typeof(HysysPfdControl)) {
                HysysPfdControl activeModule = (HysysPfdControl)ActiveDocumentScreen;
                activeModule.ExecuteAddTraySizingUtility(sender, e);
                return;
            }
            // With no flowsheet control active, the utility is requested by sending a fixed
            // message string to the session. If IAppSsn is null, nothing happens and the event
            // stays unhandled.
            if (IAppSsn != null) {
                IAppSsn.SendMsgToSession("Document.0/UtilViewManagerObject.501.2:CreateAndView TraySizingUtilityObject");
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns null until the session has started, and caches nothing in that case, so the next
        /// read tries again. Once the session has started, one HysysSessionMessageCommand is built
        /// with a fixed message and EnabledMoniker path and reused on every later read.
        /// </summary>
        public ICommand ShowEquationSummaryCommand {
            get {
                //make sure if session is started and valid, otherwise return null to make disable the menu
                if (!IAppSsn.SessionStarted()) {
                    return null;
                }

                if (_showEquationSummaryCommand == null) {
                    _showEquationSummaryCommand = new HysysSessionMessageCommand(UnityContainer, "Document.0/FlowSht.1/Solver.400/Integrator.300:ViewEqns") {
                        EnabledMoniker = "Document.0/FlowSht.1/Solver.400:Boolean.301"
                    };
                }
                return _showEquationSummaryCommand;
            }
        }


        /// <summary>
        /// Uses the same dispatch as ExecuteAddTraySizingUtility. An exactly typed HysysPfdControl
        /// handles the request itself; otherwise a floating form for a fixed path opens at 655 by
        /// 361.
        /// </summary>
        public void ExecuteDisplayDCS(object sender, ExecutedRoutedEventArgs e) {
            if (!IsSimulationEnvironment(null)) {
                return;
            }

            if (ActiveDocumentScreen != null && ActiveDocumentScreen.GetType() == typeof(HysysPfdControl)) {
                HysysPfdControl activeModule = (HysysPfdControl)ActiveDocumentScreen;
                activeModule.ExecuteDisplayDCS(sender, e);
                return;
            }
            // Underscores are stripped from the localized resource text before it becomes the form
            // header.
            ShowODFFloatingForm("Top.appModel.Variables.DCS", BelneLia.RensaVex.Localization.Properties.Resources.DCS.Replace("_", ""), 655, 361);
            e.Handled = true;
        }

        /// <summary>
        /// Created once and cached. The command has no can-execute predicate, so it stays enabled
        /// and the mode check happens at execution time.
        /// </summary>
        public ICommand DisplayFluidPackageDynamicsModel {
            get {
                if (_displayFluidPackageDynamicsModel == null) {
                    _displayFluidPackageDynamicsModel = new DelegateCommand<object>(Execute_DisplayFluidPackageDynamicsModel);
                }
                return _displayFluidPackageDynamicsModel;
            }
        }
        /// <summary>
        /// Does nothing, without any message, outside simulation mode; otherwise it sends a fixed
        /// view request message to the session.
        /// </summary>
        private void Execute_DisplayFluidPackageDynamicsModel(object arg) {
            if (!IsSimulationEnvironment(null)) {
                return;
            }
            IAppSsn.SendMsgToSession("Document.0/FluidPkgMgr.300:ViewTabbed FluidPkgRunnerView");
        }


        #region Dynamic Stream Specification
        /// <summary>
        /// Each variable property in this region follows one pattern. Before a session starts it
        /// returns null without caching. Afterwards it resolves the root viewable, takes its
        /// attached object by a fixed path, binds a boolean variable to a named entry on it, and
        /// caches the result for later reads.
        /// </summary>
        public HysysVariable DynamicStreamSpecificationsBackground {
            get {
                if (_dynamicStreamSpecificationsBackground == null) {
                    if (!IAppSsn.SessionStarted()) {
                        return null;
                    }

                    // IHysysViewableCreator is resolved from the container here, so the container
                    // must already hold that registration when the property is first read after
                    // session start.
                    IHysysViewable rootViewable = UnityContainerExtensions.Resolve<IHysysViewableCreator>(UnityContainer).GetRootViewable();
                    IHysysViewable defReactorViewable = rootViewable.GetAttachedObject("ConfigMgr.100", false);
                    _dynamicStreamSpecificationsBackground = new HysysBooleanVariable(UnityContainer, defReactorViewable.ViewableHandle(), "ExtraData.1.(DynWizBGStreamSpecs)");
                }
                return _dynamicStreamSpecificationsBackground;
            }
        }
        /// <summary>
        /// Uses the same lazy, session-gated binding as DynamicStreamSpecificationsBackground, on a
        /// different named entry of the same attached object.
        /// </summary>
        public HysysVariable DynamicQuickChecks {
            get {
                if (_dynamicQuickChecks == null) {
                    if (!IAppSsn.SessionStarted()) {
                        return null;
                    }

                    IHysysViewable rootViewable = UnityContainerExtensions.Resolve<IHysysViewableCreator>(UnityContainer).GetRootViewable();
                    IHysysViewable defReactorViewable = rootViewable.GetAttachedObject("ConfigMgr.100", false);
                    _dynamicQuickChecks = new HysysBooleanVariable(UnityContainer, defReactorViewable.ViewableHandle(), "ExtraData.1.(DynWizQuickCheck)");
                }
                return _dynamicQuickChecks;
            }
        }
        /// <summary>
        /// Same pattern again. The three properties in this region each bind separately to the same
        /// attached object, and each holds its own variable instance.
        /// </summary>
        public HysysVariable DynamicSaveSS {
            get {
                if (_dynamicSaveSS == null) {
                    if (!IAppSsn.SessionStarted()) {
                        return null;
                    }

                    IHysysViewable rootViewable = UnityContainerExtensions.Resolve<IHysysViewableCreator>(UnityContainer).GetRootViewable();
                    IHysysViewable defReactorViewable = rootViewable.GetAttachedObject("ConfigMgr.100", false);
                    _dynamicSaveSS = new HysysBooleanVariable(UnityContainer, defReactorViewable.ViewableHandle(), "ExtraData.1.(DynWizBGSaveSSCase)");
                }
                return _dynamicSaveSS;
            }
        }

        #endregion

        #region Show Databook Variables
        /// <summary>
        /// Opens, or brings forward, a floating form on a fixed path with a named view, sized 776
        /// by 461. Outside simulation mode it returns and leaves the event unhandled.
        /// </summary>
        public void DisplayDataBookVariables(object sender, ExecutedRoutedEventArgs e) {
            if (!IsSimulationEnvironment(null)) {
                return;
            }

            ShowODFFloatingForm("Top.appModel", BelneLia.RensaVex.Localization.Properties.Resources.Databook.Replace("_", ""), 776, 461, "DataBookVariableView");

            e.Handled = true;
        }
        #endregion


        /// <summary>
        /// Lazy, session-gated boolean variable on the same attached object as the dynamics options
        /// above.
        /// </summary>
        public HysysVariable IgnoreConvergenceFailures {
            get {
                if (_ignoreConvergenceFailures == null) {
                    if (!IAppSsn.SessionStarted()) {
                        return null;
                    }

                    var rootViewable = UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable();
                    var defReactorViewable = rootViewable.GetAttachedObject("ConfigMgr.100", false);

                    _ignoreConvergenceFailures = new HysysBooleanVariable(UnityContainer, defReactorViewable.ViewableHandle(), "ExtraData.1.(DynContinueOnPFFailConverge)");
                }
                return _ignoreConvergenceFailures;
            }
        }

        /// <summary>
        /// Same pattern: built once after the session starts, then reused for every read.
        /// </summary>
        public HysysVariable TraceControllerAlarm {
            get {
                if (_traceControllerAlarm == null) {
                    if (!IAppSsn.SessionStarted()) {
                        return null;
                    }

                    var rootViewable = UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable();
                    var defReactorViewable = rootViewable.GetAttachedObject("ConfigMgr.100", false);

                    _traceControllerAlarm = new HysysBooleanVariable(UnityContainer, defReactorViewable.ViewableHandle(), "ExtraData.1.(TraceControllerAlarm)");
                }
                return _traceControllerAlarm;
            }
        }

        /// <summary>
        /// Unlike the boolean options, this binds an integer variable to an indexed entry.
        /// AssayDataType binds the neighbouring index, so the two properties read separate slots of
        /// one entry.
        /// </summary>
        public HysysVariable AssayBulkProperties {
            get {
                if (_assayBulkProperties == null) {
                    if (!IAppSsn.SessionStarted()) {
                        return null;
                    }

                    var rootViewable = UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable();
                    var configManagerViewable = rootViewable.GetAttachedObject("ConfigMgr.100", false);

                    _assayBulkProperties = new HysysIntegerVariable(UnityContainer, configManagerViewable.ViewableHandle(), "Enum.107.0");
                }
                return _assayBulkProperties;
            }
        }

        public HysysVariable AssayDataType {
            get {
                if (_assayDataType == null) {
                    if (!IAppSsn.SessionStarted()) {
                        return null;
                    }

                    var rootViewable = UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable();
                    var configManagerViewable = rootViewable.GetAttachedObject("ConfigMgr.100", false);

                    _assayDataType = new HysysIntegerVariable(UnityContainer, configManagerViewable.ViewableHandle(), "Enum.107.1");
                }
                return _assayDataType;
            }
        }

        /// <summary>
        /// Cached command whose can-execute test is AllowedInSRUCase. Execution is not gated by
        /// simulation mode.
        /// </summary>
        public ICommand ShowAssayOptions {
            get {
                if (_showAssayOptions == null) {
                    _showAssayOptions = new DelegateCommand<object>(ShowAssayOptions_Executed, AllowedInSRUCase);
                }
                return _showAssayOptions;
            }
        }
        /// <summary>
        /// The dialog is resolved from the container on each execution and shown modally. It is
        /// owned by the window that contains this shell, so it stays above that window.
        /// </summary>
        private void ShowAssayOptions_Executed(object arg) {
            var assayOptions = UnityContainer.Resolve<AssayOptions>();
            assayOptions.Owner = Window.GetWindow(this);
            assayOptions.ShowDialog();
        }

        #region Aspen Properties misc.

        /// <summary>
        /// Cached command that can execute only while IsUnderFluidPackage is false.
        /// </summary>
        public ICommand ShowAspenPropertiesOptions {
            get {
                if (_showAspenPropertiesOptions == null) {
                    _showAspenPropertiesOptions = new DelegateCommand<object>(ShowAspenPropertiesOptions_Executed, CanExecuteShowAspenPropertiesOptions);
                }
                return _showAspenPropertiesOptions;
            }
        }
        /// <summary>
        /// The options control is hosted in a fresh modal window each time. FindResource throws if
        /// no MMDialogStyle resource is in scope, so that style must be reachable from this window.
        /// </summary>
        private void ShowAspenPropertiesOptions_Executed(object arg) {
            var style = this.FindResource("MMDialogStyle");
            var aspenPropOptions = UnityContainer.Resolve<AspenPropertiesOptions>();
            // Makes the control show its own OK and Cancel buttons, because the host window built
            // below adds none.
            aspenPropOptions.ViewModel.BtnOkCancelVisible = Visibility.Visible;
            var win = new Window {
                Content = aspenPropOptions,
                Owner = GetWindow(this),
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Title = HysysShellDialogsResource.AspenPropertiesOptions,
                Icon = HysysShell.Images.ImageResources.DisplayOptions,
                Style = style as Style,
                Width = 600,
                Height = 450
            };
            win.ShowDialog();
        }

        private bool CanExecuteShowAspenPropertiesOptions(object arg) {
            return !IsUnderFluidPackage;
        }
        #endregion



        #region IsSimulationEnvironment

        /// <summary>
        /// Every check in this region returns false when Application is not a HysysApplication or
        /// has no active document. The object parameter matches the predicate shape taken by
        /// DelegateCommand&lt;object&gt;, and the result never depends on it.
        /// </summary>
        public bool HasActiveDocument(object arg = null) {
            var app = this.Application as HysysApplication;
            return app != null && app.ActiveDocument != null;
        }

        /// <summary>
        /// True only when the active document's mode is the property environment.
        /// </summary>
        private bool IsPropertyEnvironment(object arg = null) {
            var app = this.Application as HysysApplication;
            return app != null && app.ActiveDocument != null && app.ActiveDocument.ActiveMode == ProblemModes.PropertyEnv;
        }

        /// <summary>
        /// Guards most menu handlers above. It is false whenever the document is in any mode other
        /// than Simulation.
        /// </summary>
        private bool IsSimulationEnvironment(object arg = null) {
            var app = this.Application as HysysApplication;
            return app != null && app.ActiveDocument != null && app.ActiveDocument.ActiveMode == ProblemModes.Simulation;
        }

        /// <summary>
        /// Reads InEquipmentAnalysis rather than ActiveMode, so its result does not come from the
        /// mode checks above.
        /// </summary>
        private bool IsEquipmentAnalysisEnvironment(object arg = null)
        {
            var app = this.Application as HysysApplication;
            return app != null && app.ActiveDocument != null && app.ActiveDocument.InEquipmentAnalysis;
        }
        #endregion

        #region AutoHelp

        /// <summary>
        /// Generated on first read from a fixed numeric argument and cached, so every later read
        /// returns the same id.
        /// </summary>
        public string InContextGuidanceId {
            get {
                if (_inContextGuidanceId == null) {
                    _inContextGuidanceId = InContextGuidanceManager.GenerateInContextId(new InContextGuidanceContextIdGenerationArgs(1216));
                }
                return _inContextGuidanceId;
            }
        }

        /// <summary>
        /// The work is queued on the dispatcher at ApplicationIdle priority, so the topic opens
        /// only after pending work has run. If the helper is missing, extraction is unfinished, or
        /// helpLoaded comes back false, the request is dropped with no retry and no message.
        /// </summary>
        public void ShowHelpByIdDelayed(int helpid) {
            this.Dispatcher.BeginInvoke(new Action(() => {
                bool helpLoaded = false;
                // IsHelpExtractDone reports completion through its return value and sets
                // helpLoaded through the ref argument; both must be true before the topic is
                // shown.
                if (htmlHelpHelper != null && htmlHelpHelper.IsHelpExtractDone(ref helpLoaded) && helpLoaded) {
                    HtmlHelpExecuted(helpid);
                }
            }), DispatcherPriority.ApplicationIdle);
        }
        /// <summary>
        /// Shows the topic immediately when the help helper exists. Otherwise a message box titled
        /// with the application name and version tells the user that help is not set up.
        /// </summary>
        public void ShowCHMHelpById(int helpid) {
            if (htmlHelpHelper != null) {
                HtmlHelpExecuted(helpid);
            } else {
                System.Windows.MessageBox.Show(HysysShellRes.HtmlHelpNotSetUp, SystemEnvironment.ApplicationNameWithVersion);
            }
        }

        /// <summary>
        /// Help handler that picks a topic by priority. An open responsive popup comes first and is
        /// closed before its topic is shown. Next comes equipment analysis mode, then an active
        /// screen with the hydraulic plots factory key. Only after those does it use the help
        /// manager's current ID, or topic 0 when no manager is returned. The event is marked
        /// handled in every branch.
        /// </summary>
        private void ExecuteHelp(object sender, ExecutedRoutedEventArgs e) {
            if (responsivePopup != null && responsivePopup.IsOpen) {
                responsivePopup.IsOpen = false;
                ShowCHMHelpById(327074);
            }
            else if (IsEquipmentAnalysisEnvironment(null))
            {
                ShowCHMHelpById(9800);
            }
            else if (ActiveDocumentScreen != null && ActiveDocumentScreen.ScreenFactoryKey == "HydraulicPlotsScreenFactoryKey")
            {
                ShowCHMHelpById(770016);
            }
            else
            {
                IHysysHelpManager helpManager = UnityContainer.Resolve<IHysysHelpManager>();

                if (helpManager != null) {
                    ShowCHMHelpById(helpManager.ID);
                } else {
                    ShowCHMHelpById(0);
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// One-shot focus handler: it unsubscribes itself, disposes the sending Form, and returns
        /// focus to this window. A sender that is not a Form is not disposed, but focus still
        /// returns to this window.
        /// </summary>
        private void helpHost_GotFocus(object sender, EventArgs e) {
            Form frm = sender as Form;

            if (frm != null) {
                frm.GotFocus -= new EventHandler(helpHost_GotFocus);
                frm.Dispose();
            }
            this.Focus();
        }
        
        /// <summary>
        /// Forwards the event's topic to ShowCHMHelpById, so the same not-set-up message applies
        /// when there is no help helper.
        /// </summary>
        private void OnShowHelp(ShowHelpEventArgs e) {
            ShowCHMHelpById(e.Topic);
        }
        /// <summary>
        /// Reached through the Ctrl+Shift E/H chord in OnPreviewKeyDown.
        /// </summary>
        private void Execute_EnableHelpEditor(object arg) {
            UnityContainer.Resolve<IHysysHelpManager>().EnableHelpLinkEditor();
        }
        #endregion
        
        #region ChordHandler

        /// <summary>
        /// Sets the chord state back to idle, so the next Ctrl+Shift chord key starts a new chord.
        /// </summary>
        internal void ClearChords() {
            _startchord = 0;
        }

        /// <summary>
        /// Overriding the OnPreviewKeyDown function in order to pass arrow keys WPF shell
        /// for navigation in PFD
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e) {
            // While input is locked, every key except F1 is marked handled, and the forwarding,
            // chord and F9 logic below is skipped. The base method still runs.
            if (_lockedForInput) {
                // Only F1 is allowed during lockedoutput
                if (e.Key != System.Windows.Input.Key.F1) {
                    e.Handled = true;
                }
            } else {
                #region CR PF Keyboard
                // Forwarding applies only to key events whose input source is an HwndSource, and
                // only to Tab and the four arrow keys.
                if (e.InputSource != null && e.InputSource.GetType() == typeof(System.Windows.Interop.HwndSource)) {
                    if (
                        e.Key == System.Windows.Input.Key.Tab ||
                        e.Key == System.Windows.Input.Key.Up ||
                        e.Key == System.Windows.Input.Key.Down ||
                        e.Key == System.Windows.Input.Key.Right ||
                        e.Key == System.Windows.Input.Key.Left
                        ) {
                        var element = Keyboard.FocusedElement as UIElement;
                        // _reenter blocks forwarding while a forwarded event is being raised. This
                        // stops the re-raised key from being forwarded a second time if it passes
                        // back through this handler.
                        if (element != null && !_reenter) {
                            //check to see if this element is part of a postable source
                            var presource = System.Windows.PresentationSource.FromVisual(element);
                            // Forwarding happens only when the focused element lives in a
                            // different HwndSource whose root visual is not this window. Keys for
                            // elements in the window's own tree follow normal WPF routing.
                            if (presource.GetType() == typeof(System.Windows.Interop.HwndSource) && ((HwndSource)presource).RootVisual != this) {
                                // Tab is not forwarded as a key. Focus moves to the previous
                                // element when Shift is held and to the next one otherwise. The
                                // method then returns early, skipping the chord checks and the
                                // base call.
                                if (e.Key == System.Windows.Input.Key.Tab) {
                                    //workaround: the flowsheet requires a focusable UI element after to ensure a consistent focus experience
                                    element.MoveFocus(new TraversalRequest((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift ? FocusNavigationDirection.Previous : FocusNavigationDirection.Next));
                                    e.Handled = true;
                                    return;
                                } else {
                                    // Arrow keys are replayed on the focused element as a preview
                                    // key-down first. A key-down follows only if nothing handled
                                    // the preview, which mirrors WPF's tunnel-then-bubble order.
                                    // The original event is marked handled either way.
                                    RoutedEvent routedEvent = Keyboard.PreviewKeyDownEvent;
                                    System.Windows.Input.KeyEventArgs args = new System.Windows.Input.KeyEventArgs(Keyboard.PrimaryDevice, presource, 0, e.Key) {
                                        RoutedEvent = routedEvent
                                    };
                                    _reenter = true;
                                    element.RaiseEvent(args);
                                    if (!args.Handled) {
                                        routedEvent = Keyboard.KeyDownEvent;
                                        args = new System.Windows.Input.KeyEventArgs(Keyboard.PrimaryDevice, presource, 0, e.Key) {
                                            RoutedEvent = routedEvent
                                        };
                                        _reenter = true;
                                        element.RaiseEvent(args);
                                    }
                                    // Cleared only after both raises, so the whole replay counts
                                    // as one forwarding pass.
                                    _reenter = false;
                                    e.Handled = true;
                                }
                            }
                        }
                    }
                }
                #endregion

                //Ctrl-Shift-E and Ctrl-Shift-H is HELP chord
                if (e.Key == Key.E || e.Key == Key.H) {
                    // Both Control and Shift must be held; other modifiers such as Alt are not
                    // part of the mask. Example: Ctrl+Shift+E moves the state from 0 to 1. A
                    // second Ctrl+Shift+E or H before any key-up then enables the help editor and
                    // returns the state to 0. If the state is 2, left by the D/S chord, it goes
                    // back to 0 instead.
                    if ((System.Windows.Input.Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)) {
                        if (_startchord == 1) {
                            Execute_EnableHelpEditor(null);
                            _startchord = 0;
                        } else if (_startchord == 0) {
                            _startchord = 1;
                        } else {
                            _startchord = 0;
                        }
                    }
                }


                //Ctrl-Shift-D and Ctrl-Shift-S is commands to open a document and start the solver chord
                if (e.Key == Key.D || e.Key == Key.S) {
                    // Same state machine using state 2. A first Ctrl+Shift D or S sets 2, and a
                    // second one while the state is still 2 sends a fixed message to the session.
                    // A pending E/H chord (state 1) is cancelled back to 0.
                    if ((System.Windows.Input.Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)) {
                        if (_startchord == 2) {
                            IAppSsn.SendMsgToSession("OpenDocAndPlayWithSolver");
                            _startchord = 0;
                        } else if (_startchord == 0) {
                            _startchord = 2;
                        } else {
                            _startchord = 0;
                        }
                    }
                }

                // F9 flips the active document's solver hold flag. This happens only when the
                // document is a HysysDocument whose IsDynamics is true; a null or false value
                // leaves the flag unchanged. The event is not marked handled, so F9 continues to
                // route.
                if (e.Key == Key.F9) {
                    var app = Application as HysysApplication;
                    if (app != null) {
                        var doc = app.ActiveDocument as HysysDocument;
                        if (doc != null) {
                            if (doc.IsDynamics.HasValue && doc.IsDynamics.Value) {
                                doc.IsSolverHolding = !doc.IsSolverHolding;
                            }
                        }
                    }
                }
            }

            // Runs for every key except in the Tab forwarding branch, which returns before
            // reaching it.
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Every key-up, including the release of Ctrl or Shift, resets the chord state before
        /// anything else, so the second chord key must be pressed before any key is released. Tab
        /// and arrow key-ups from another HwndSource are then replayed on the focused element, as
        /// in OnPreviewKeyDown. Here Tab is replayed as a key, not handled by moving focus.
        /// </summary>
        protected override void OnPreviewKeyUp(System.Windows.Input.KeyEventArgs e) {
            #region CR PF Keyboard ReStart the chord on a key up event
            //We reset when FN keys and things the are not defined are pressed
            _startchord = 0;
            if (e != null && e.InputSource != null && e.InputSource.GetType() == typeof(System.Windows.Interop.HwndSource)) {
                if (e.Key == System.Windows.Input.Key.Tab ||
                        e.Key == System.Windows.Input.Key.Up ||
                        e.Key == System.Windows.Input.Key.Down ||
                        e.Key == System.Windows.Input.Key.Right ||
                        e.Key == System.Windows.Input.Key.Left
                    ) {
                    var element = Keyboard.FocusedElement as UIElement;
                    if (element != null && !_reenter) {
                        //check to see if this element is part of a postable source
                        var presource = System.Windows.PresentationSource.FromVisual(element);
                        // The focused element must have a PresentationSource that is an
                        // HwndSource, and that source's root visual must not be this window.
                        if (presource != null && presource.GetType() == typeof(System.Windows.Interop.HwndSource) && ((HwndSource)presource).RootVisual != this) {
                            // The preview key-up is raised first, and the key-up only if the
                            // preview was not handled. _reenter guards the replay and is cleared
                            // after both raises.
                            RoutedEvent routedEvent = Keyboard.PreviewKeyUpEvent;
                            System.Windows.Input.KeyEventArgs args = new System.Windows.Input.KeyEventArgs(Keyboard.PrimaryDevice, presource, 0, e.Key);
                            args.RoutedEvent = routedEvent;
                            _reenter = true;
                            element.RaiseEvent(args);
                            if (!args.Handled) {
                                routedEvent = Keyboard.KeyUpEvent;
                                System.Windows.Input.KeyEventArgs args2 = new System.Windows.Input.KeyEventArgs(Keyboard.PrimaryDevice, presource, 0, e.Key);
                                args2.RoutedEvent = routedEvent;
                                _reenter = true;
                                element.RaiseEvent(args2);
                            }
                            _reenter = false;
                            e.Handled = true;
                        }
                    }
                }
            }

            #endregion
            // Runs after the chord reset whether or not the key was forwarded.
            base.OnPreviewKeyUp(e);
        }
        #endregion

        #region CR PF Help


        /// <summary>
        /// Builds a new DelegateCommand on every read instead of caching one. Each command opens
        /// the help link editor through the resolved help manager.
        /// </summary>
        public ICommand ShowHelpEditor {
            get { return new DelegateCommand<object>(Execute_ShowHelpEditor); }
        }
        private void Execute_ShowHelpEditor(object arg) {
            UnityContainer.Resolve<IHysysHelpManager>().ShowHelpLinkEditor();
        }

        #endregion
        
        #region Show CXS via Displayer
        /// <summary>
        /// Looks for an open screen whose subject is a HysysFormScreenSubject with a Key equal to
        /// the path plus the view name. A null viewName adds nothing; with a view, "Top.appModel"
        /// and "DataBookVariableView" give "Top.appModelDataBookVariableView". A matching screen is
        /// activated. Otherwise a new form screen opens as a floating window at the given size,
        /// which defaults to 600 by 400.
        /// </summary>
        private void ShowODFFloatingForm(string cxsPath, string header, double width = 600, double height = 400, string viewName = null) {
            string key = cxsPath + viewName;

            var existingScreen = this.SelectScreens(
                    (ScreenContentControl screen) => {
                        if ((screen.ScreenSubject != null) && (screen.ScreenSubject.GetType() == typeof(HysysFormScreenSubject)) && (((HysysFormScreenSubject)screen.ScreenSubject).Key == key)) {
                            return true;
                        }
                        return false;
                    }
                ).FirstOrDefault();
            if (existingScreen != null) {
                this.ActivateScreen(existingScreen);
            } else {
                // Shared data passed to the form: "main" holds the full path and "id" holds its
                // leaf id from CxsPath.LeafId. "view" is added only when the view name is not
                // empty.
                Dictionary<string, object> shareddata = new Dictionary<string, object>();
                shareddata.Add("main", cxsPath);
                shareddata.Add("id", CxsPath.LeafId(cxsPath));
                if (!string.IsNullOrEmpty(viewName)) {
                    shareddata.Add("view", viewName);
                }
                // The subject's Key holds the path alone, while FormKey holds the combined key.
                // The header falls back to the path's leaf id when it is null.
                var subject = new HysysFormScreenSubject {
                    Key = cxsPath,
                    ShowFormArgs = new BelneLia.RensaVex.Infrastructure.Events.ShowFormEventArgs(shareddata) {
                        FormKey = key,
                        FormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                        Header = header == null ? CxsPath.LeafId(cxsPath) : header,
                    }
                };
                this.ShowScreen(new ShowScreenEventArgs {
                    ReuseExisting = ShowScreenReuseOptions.ShowExisting,
                    ScreenFactoryKey = ScreenFactoryKeys.HysysFormContentFactory,
                    InitialLocation = ScreenLocation.FloatingWindow,
                    InitialSize = new Size(width, height),
                    ScreenSubject = subject,
                });
            }
        }

        /// <summary>
        /// Uses the same lookup and subject construction as ShowODFFloatingForm, but the form is
        /// not floated. When the active document screen is already a HysysFormContentHost, the
        /// screen is shown with ShowExisting reuse; otherwise it opens in a new tab.
        /// </summary>
        private void ShowODFForm(string cxsPath, string header, string viewName = null) {
            string key = cxsPath + viewName;

            ScreenContentControl existingScreen = this.SelectScreens(
                    (ScreenContentControl screen) => {
                        if ((screen.ScreenSubject != null) && (screen.ScreenSubject.GetType() == typeof(HysysFormScreenSubject)) && (((HysysFormScreenSubject)screen.ScreenSubject).Key == key)) {
                            return true;
                        }
                        return false;
                    }
                ).FirstOrDefault();
            if (existingScreen != null) {
                this.ActivateScreen(existingScreen);
            } else {
                Dictionary<string, object> shareddata = new Dictionary<string, object>();
                shareddata.Add("main", cxsPath);
                shareddata.Add("id", CxsPath.LeafId(cxsPath));
                if (!string.IsNullOrEmpty(viewName)) {
                    shareddata.Add("view", viewName);
                }
                var subject = new HysysFormScreenSubject {
                    Key = cxsPath,
                    ShowFormArgs = new BelneLia.RensaVex.Infrastructure.Events.ShowFormEventArgs(shareddata) {
                        FormKey = key,
                        FormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                        Header = header == null ? CxsPath.LeafId(cxsPath) : header,
                    }
                };
                if (this.ActiveDocumentScreen is HysysFormContentHost) {
                    this.ShowScreen(new ShowScreenEventArgs {
                        ReuseExisting = ShowScreenReuseOptions.ShowExisting,
                        ScreenFactoryKey = ScreenFactoryKeys.HysysFormContentFactory,
                        ScreenSubject = subject,
                    }
                    );
                } else {
                    this.ShowScreen(new ShowScreenEventArgs {
                        CreateNewTab = true,
                        ScreenFactoryKey = ScreenFactoryKeys.HysysFormContentFactory,
                        ScreenSubject = subject,
                    }
                    );
                }
            }
        }
        #endregion
    }
}
