/*
 * Keeps the shell, the active document and the simulation session in step as the user moves
 * between navigation groups and screens. When the selected navigation group changes, the handler
 * switches the document's problem mode. It sends enter and leave messages to the session through
 * IAppSsn, opens default layouts for groups with no saved workspace, and shows or hides the
 * dashboard. When the active document screen changes, it enters or leaves oil and calibration
 * environments, can cancel the move by stepping back in history, refreshes open palettes, and
 * repoints the session's client window. The group handler raises _selectedNavGroupJustChanged
 * while it works and clears it on each exit after the document check. The default-layout helpers
 * defer opening flowsheet screens through the Dispatcher at Input priority, so the screens appear
 * only after the current change has finished.
 */
using System;
using System.Linq;
using Microsoft.Practices.Unity;

namespace HysysShell
{
    /// <summary> Logic for the HYSYS Shell application.
    /// </summary>
    public partial class HysysShellWindow : BelneLia.Visualisation.CommonShell.CommonShellWindow, BelneLia.RensaVex.Infrastructure.IDialogManager, System.ComponentModel.INotifyPropertyChanged
    {
        #region Methods

        /// <summary>
        /// Navigate to the specified UI group and maintain only the specified screen. This method will also deactivate the current mode.
        /// </summary>
        /// <param name="oldGroup">The old group.</param>
        /// <param name="newGroup">The new group.</param>
        protected override void OnSelectedNavigationGroupChanged(BelneLia.Visualisation.CommonShell.NavigatorView oldGroup, BelneLia.Visualisation.CommonShell.NavigatorView newGroup)
        {
            // This runs first, even when no document is open, so dashboard applicability is
            // refreshed on every group change.
            UpdateDashboardApplicable();

            // The rest of the handler works against the document that is active when the change
            // arrives.
            BelneLia.RensaVex.Modules.HysysApplication.HysysApplication hysysApp = Application as BelneLia.RensaVex.Modules.HysysApplication.HysysApplication;

            BelneLia.RensaVex.Infrastructure.IHysysDocument curDoc = hysysApp.ActiveDocument;

            // With no active document nothing further happens: no flags are set, preferences are
            // not refreshed and the base handler is not called.
            if (curDoc == null)
            {
                return;
            }

            // _selectedNavGroupJustChanged stays true while the change is processed, and each
            // later return resets it to false.
            _changingGroups = false;
            _selectedNavGroupJustChanged = true;

            if (oldGroup != null)
            {
                // The key of the group being left is remembered; on the first selection, when
                // there is no old group, it becomes an empty string.
                _previousGroup = oldGroup.Key;
            }
            else
            {
                _previousGroup = String.Empty;
            }

            //update preferences button availability
            if (_preferencesCommand != null)
            {
                // Makes any bound preferences button re-query CanExecute now that the group
                // differs.
                _preferencesCommand.RaiseCanExecuteChanged();
            }

            // When suppression is on, only the bookkeeping above happens: no mode switch, no
            // session messages, no layouts and no base call.
            if (_suppressNavigationGroupChangedProcess)
            {
                _selectedNavGroupJustChanged = false;
                return;
            }

            // In this path only the document mode is brought in line with the new group. Pane
            // close actions, default layouts, the base handler and dashboard visibility are left
            // untouched.
            if (this.SynchronizingNavigationBarWithActiveScreen)
            {
                if (newGroup != null)
                {
                    // Group keys are matched case-insensitively with invariant culture throughout,
                    // so a key differing only in case still selects its branch.
                    if (String.Equals(newGroup.Key,
                        BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.SimulationGroup,
                        StringComparison.InvariantCultureIgnoreCase))
                    {
                        curDoc.ActiveMode = BelneLia.RensaVex.Infrastructure.ProblemModes.Simulation;
                    }
                    else if (String.Equals(newGroup.Key,
                        BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.PropertiesGroup,
                        StringComparison.InvariantCultureIgnoreCase))
                    {
                        curDoc.ActiveMode = BelneLia.RensaVex.Infrastructure.ProblemModes.Properties;
                    }
                    else if (String.Equals(newGroup.Key,
                        BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.PSVPlusGroup,
                        StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The PSV group enters the safety environment on the document instead of
                        // assigning ActiveMode here.
                        curDoc.EnterSafetyEnvironment();
                    }

                    // Energy analysis closes every screen whose runtime type name is not
                    // UIPageScreen before switching mode, so only page screens survive the move.
                    if (String.Equals(newGroup.Key,
                                      BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.EnergyAnalysisGroup,
                                      StringComparison.InvariantCultureIgnoreCase))
                    {
                        // close the non-default active screen
                        this.CloseScreens(p => p.GetType().Name != "UIPageScreen");

                        curDoc.ActiveMode = BelneLia.RensaVex.Infrastructure.ProblemModes.EnergyAnalysis;

                        // The analyzer is started when the document was never initialised or the
                        // engine is no longer alive. For example, IsEnergyAnalyzerInit true with a
                        // dead engine still republishes.
                        if (!(curDoc.IsEnergyAnalyzerInit
                                    && EnergyAnalysisInstance.IsEnginAlive))
                        {
                            SetControlsState(null);
                            // Publishing DocumentOpenedEvent hands the case file path and the
                            // container to the energy analysis module. On this path UpdateTree is
                            // always true.
                            UnityContainer.Resolve<Microsoft.Practices.Composite.Events.IEventAggregator>().GetEvent<Belnelia.EnergyAnalysis.UserInterface.DocumentOpenedEvent>().Publish(new Belnelia.EnergyAnalysis.UserInterface.DocumentOpenedArgs
                            {
                                OpenedDocumentPath = curDoc.CaseFilePath,
                                UpdateTree = true,
                                State = UnityContainer,
                                SimulatorName = "hysys",
                                DoNotLaunchEA = false
                            });

                            // Marking the document initialised stops the next entry from
                            // publishing again while the engine stays alive; _isTransfered is set
                            // only on this path.
                            curDoc.IsEnergyAnalyzerInit = true;
                            _isTransfered = true;
                        }
                        // Here the enter message is sent after any initialisation, and on every
                        // entry into the group.
                        IAppSsn.SendMsgToSession("Document.0:EnterEnergyAnalysisEnvironment");
                    }

                    // The menu follows the resulting mode, which stays unchanged for the PSV
                    // branch because that branch does not assign ActiveMode.
                    UpdateMenu(curDoc.ActiveMode);
                }
                _selectedNavGroupJustChanged = false;
                return;
            }

            // Automatic navigation bar synchronisation is switched off while screens are
            // rearranged below. It is restored at the end, then SynchronizeNavigationBar runs
            // once.
            bool lastAutoSynchronizeState = AutoSynchronizeNavigationBar;
            AutoSynchronizeNavigationBar = false;

            // Screens hosted in a ContentPane get RemovePane as their close action, so closing
            // them removes the pane rather than hiding it.
            ForEachScreen(s =>
            {
                Infragistics.Windows.DockManager.ContentPane pane = s.Parent as Infragistics.Windows.DockManager.ContentPane;
                if (pane != null)
                {
                    pane.CloseAction = Infragistics.Windows.DockManager.PaneCloseAction.RemovePane;
                }

            });

            if (oldGroup != null)
            {
                // Leaving the PSV group wraps the forced leave message between ToWPFActivate and
                // ToWPFReady, then tells PSVApplication to exit its safety environment.
                if (String.Equals(oldGroup.Key, BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.PSVPlusGroup, StringComparison.InvariantCultureIgnoreCase) && curDoc != null)
                {
                    IAppSsn.ToWPFActivate();
                    IAppSsn.SendMsgToSessionForced("Document.0:LeaveEquipmentAnalysisEnvironment");
                    IAppSsn.ToWPFReady();
                    UnityContainer.Resolve<BelneLia.EquipmentAnalysis.UserInterface.PSVApplication>().ExitSafetyEnvironment();
                }

                if (String.Equals(oldGroup.Key, BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.EnergyAnalysisGroup, StringComparison.InvariantCultureIgnoreCase) && curDoc != null)
                {
                    // Leaving energy analysis only notifies the session; the agent's NeedSaveClose
                    // flag is handled separately below.
                    IAppSsn.SendMsgToSession("Document.0:LeaveEnergyAnalysisEnvironment");
                }
            }

            // Get Energy Analysis Data when navigate to EA
            if (String.Equals(newGroup.Key, BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.EnergyAnalysisGroup,
                              StringComparison.InvariantCultureIgnoreCase))
            {
                // Entering energy analysis clears NeedSaveClose on the agent; moving from energy
                // analysis to Simulation sets it back to true further down.
                BelneLia.ActivationDashboard.Infrastructure.Contracts.IEnergyAnalysisAgent ea = UnityContainer.Resolve<BelneLia.ActivationDashboard.Infrastructure.Contracts.IEnergyAnalysisAgent>();
                if (ea != null)
                {
                    ea.NeedSaveClose = false;
                }
            }
            else if (String.Equals(newGroup.Key,
                        BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.PSVPlusGroup,
                        StringComparison.InvariantCultureIgnoreCase))
            {
                // The safety environment and default PSV layout are entered only when there was an
                // old group, so the first selection of the PSV group triggers neither.
                if (curDoc != null && oldGroup != null)
                {
                    curDoc.EnterSafetyEnvironment();
                }

                // A default layout is built only when the group has no saved DefaultWorkspace to
                // restore.
                if (newGroup.DefaultWorkspace == null
                    && oldGroup != null)
                {
                    OnDefaultPSVPlusLayout();
                }
            }

            // Tell document that we are no longer in the Equipment Analysis mode
            if (oldGroup != null && string.Equals(oldGroup.Key, BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.PSVPlusGroup, StringComparison.InvariantCultureIgnoreCase) &&
                curDoc != null && newGroup != null)
            {
                // Any move away from the PSV group to a non-null group clears the document's
                // equipment analysis flag.
                curDoc.InEquipmentAnalysis = false;
            }

            // The base handler runs after leave and enter messages for old groups are sent, and
            // before the new group's mode is set below.
            base.OnSelectedNavigationGroupChanged(oldGroup, newGroup);

            if (newGroup != null)
            {
                if (String.Equals(newGroup.Key, BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.SimulationGroup, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (curDoc != null && oldGroup != null)
                    {
                        // As with the other groups, the mode is assigned only when an old group
                        // exists, so the initial selection keeps the document's current mode.
                        curDoc.ActiveMode = BelneLia.RensaVex.Infrastructure.ProblemModes.Simulation;
                    }

                    if (newGroup.DefaultWorkspace == null
                        && oldGroup != null)
                    {
                        // Opens "Flowsheet Main" and the messages view, deferred until the current
                        // change completes.
                        OnDefaultSimulationLayout("Flowsheet Main");
                    }

                    if (oldGroup != null && String.Equals(oldGroup.Key, BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.EnergyAnalysisGroup, StringComparison.InvariantCultureIgnoreCase))
                    {
                        BelneLia.ActivationDashboard.Infrastructure.Contracts.IEnergyAnalysisAgent ea = UnityContainer.Resolve<BelneLia.ActivationDashboard.Infrastructure.Contracts.IEnergyAnalysisAgent>();
                        if (ea != null)
                        {
                            // Returning from energy analysis to Simulation re-enables
                            // NeedSaveClose on the agent.
                            ea.NeedSaveClose = true;
                        }
                    }

                    // Invalidating IsChecked makes holdingButton re-evaluate its toggle state for
                    // the Simulation group.
                    holdingButton.InvalidateProperty(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty);
                }
                else if (String.Equals(newGroup.Key, BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.PropertiesGroup, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (curDoc != null && oldGroup != null)
                    {
                        curDoc.ActiveMode = BelneLia.RensaVex.Infrastructure.ProblemModes.Properties;
                    }

                    if (newGroup.DefaultWorkspace == null
                        && oldGroup != null
                       )
                    {
                        OnDefaultPropertiesLayout();
                    }
                }
                else if (String.Equals(newGroup.Key, BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.EnergyAnalysisGroup, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (curDoc != null && oldGroup != null)
                    {
                        // In this path the mode is set and the enter message sent before any
                        // analyzer initialisation, the reverse of the synchronising path.
                        curDoc.ActiveMode = BelneLia.RensaVex.Infrastructure.ProblemModes.EnergyAnalysis;
                        IAppSsn.SendMsgToSession("Document.0:EnterEnergyAnalysisEnvironment");

                        if (!(curDoc.IsEnergyAnalyzerInit
                                    && EnergyAnalysisInstance.IsEnginAlive))
                        {
                            SetControlsState(null);

                            // UpdateTree is true only on the first initialisation. A document
                            // already initialised whose engine died restarts the analyzer without
                            // rebuilding the tree.
                            UnityContainer.Resolve<Microsoft.Practices.Composite.Events.IEventAggregator>().GetEvent<Belnelia.EnergyAnalysis.UserInterface.DocumentOpenedEvent>().Publish(new Belnelia.EnergyAnalysis.UserInterface.DocumentOpenedArgs
                            {
                                OpenedDocumentPath = curDoc.CaseFilePath,
                                UpdateTree = !curDoc.IsEnergyAnalyzerInit,
                                State = UnityContainer,
                                SimulatorName = "hysys",
                                DoNotLaunchEA = false
                            });
                            curDoc.IsEnergyAnalyzerInit = true;
                        }
                        else if (_isEnergyAnalysisRunExcutedByDashboard)
                        {
                            // With a live engine, a run started from the dashboard only needs a
                            // RefreshSimulation update of the tree rather than a full
                            // document-opened event.
                            UnityContainer.Resolve<Microsoft.Practices.Composite.Events.IEventAggregator>().GetEvent<Belnelia.EnergyAnalysis.UserInterface.UpdateTreeEvent>().Publish(new Belnelia.EnergyAnalysis.UserInterface.UpdateTreeEventArgs
                            {
                                Action = Belnelia.EnergyAnalysis.UserInterface.OperationEnum.RefreshSimulation
                            });
                        }
                    }

                    if (newGroup.DefaultWorkspace == null
                      && oldGroup != null)
                    {
                        // Opens the "Project 1.Setup" page when the group has no saved workspace
                        // and there was an old group.
                        OnDefaultEnergyAnalysisLayout();
                    }

                    // Notify change event to update compare studies button
                    OnPropertyChanged(nameof(CompareScenariosCommand));

                    // Only the first navigator view of type UINavigtorView is considered; without
                    // one, the selection refresh below is skipped.
                    var navigatorView = this.NavigatorBar.NavigatorViews.FirstOrDefault(p => p is Belnelia.EnergyAnalysis.UserInterface.UINavigtorView) as Belnelia.EnergyAnalysis.UserInterface.UINavigtorView;
                    if (navigatorView != null)
                    {
                        Belnelia.EnergyAnalysis.UserInterface.UINavigatorViewModel vm = navigatorView.ViewModel as Belnelia.EnergyAnalysis.UserInterface.UINavigatorViewModel;
                        if (vm != null &&
                            vm.CurrentProjectNode != null)
                        {
                            // For a Project node with a selected child, the selected node is
                            // toggled off and on. Any other node form toggles the project node
                            // itself. Setting IsSelected false then true re-raises selection even
                            // though the final value is unchanged.
                            if (vm.CurrentProjectNode.NodeForm == Belnelia.EnergyAnalysis.UserInterface.FormCategory.Project)
                            {
                                if (vm.CurrentProjectNode.Children.Count > 0 &&
                                    Belnelia.EnergyAnalysis.UserInterface.EACTreeNode.HasChildNodeSelected(vm.CurrentProjectNode))
                                {
                                    var node = vm.SelectedNode;
                                    if (node != null)
                                    {
                                        node.IsSelected = false;
                                        node.IsSelected = true;
                                    }
                                }
                            }
                            else
                            {
                                vm.CurrentProjectNode.IsSelected = false;
                                vm.CurrentProjectNode.IsSelected = true;
                            }
                        }
                    }
                }

                // Empty placeholder screens are closed after any group change, whatever the new
                // group is.
                this.CloseScreens(x => x is BelneLia.Visualisation.CommonShell.EmptyScreenContentControl);

                // Show Dashboard in Simulation Group only
                if (String.Equals(newGroup.Key, BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.SimulationGroup, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The dashboard is shown only for the Simulation group and hidden for every
                    // other group.
                    UnityContainer.Resolve<Microsoft.Practices.Composite.Events.IEventAggregator>().GetEvent<BelneLia.ActivationDashboard.Infrastructure.Events.ShowOrHideDashboardEvent>().Publish(new BelneLia.ActivationDashboard.Infrastructure.Events.ShowOrHideDashboardEventArgs(true));
                }
                else
                {
                    UnityContainer.Resolve<Microsoft.Practices.Composite.Events.IEventAggregator>().GetEvent<BelneLia.ActivationDashboard.Infrastructure.Events.ShowOrHideDashboardEvent>().Publish(new BelneLia.ActivationDashboard.Infrastructure.Events.ShowOrHideDashboardEventArgs(false));
                }
            }

            // Restores the synchronisation setting saved before the screens were rearranged.
            AutoSynchronizeNavigationBar = lastAutoSynchronizeState;

            SynchronizeNavigationBar();

            // ActiveDocument is read again instead of reusing curDoc, so the menu reflects
            // whatever document is active after the work above.
            if (hysysApp.ActiveDocument != null)
            {
                UpdateMenu(hysysApp.ActiveDocument.ActiveMode);
            }

            _selectedNavGroupJustChanged = false;
        }

        /// <summary>
        /// bInNewDoc is true only for the duration of NavigateTo, which opens "Component Lists" in
        /// the Properties group. It is reset afterwards so later navigation behaves normally.
        /// </summary>
        internal void OnDefaultPropertiesLayout(bool bNew = false)
        {
            // if this is happening as part of a new document creation, then don't create a new screen when 
            // NavigateTo is called below
            this.bInNewDoc = bNew;

            NavigateTo(BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.PropertiesGroup, "Component Lists");

            this.bInNewDoc = false;
        }

        /// <summary>
        /// Navigates the energy analysis group to its "Project 1.Setup" page synchronously, unlike
        /// the simulation and PSV layouts.
        /// </summary>
        private void OnDefaultEnergyAnalysisLayout()
        {
            NavigateTo(BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.EnergyAnalysisGroup, "Project 1.Setup");
        }

        private void OnDefaultSimulationLayout(string flowsheetToShow = "Flowsheet Main")
        {
            // BeginInvoke at Input priority queues the work, so the flowsheet and messages views
            // open after the current event handler has returned.
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                this.ShowFlowsheetScreen(flowsheetToShow);
                this.ExecuteShowMessagesCommand(null);
            }), System.Windows.Threading.DispatcherPriority.Input);
        }

        private void OnDefaultPSVPlusLayout()
        {
            // A handle of 0 means the session reports no current flowsheet object, and the
            // "Flowsheet (PSV)" name is kept.
            long handle = IAppSsn.CurrentFlowsheetObject();
            string flowsheetname = "Flowsheet (PSV)";
            if (handle != 0)
            {
                var nameObj = new BelneLia.RensaVex.Infrastructure.HysysTextVariable(Container, handle, "Name");
                string name = (nameObj.Value as string);

                // Otherwise the screen name is "Flowsheet " followed by the object's Name text,
                // for example "Flowsheet Main".
                flowsheetname = "Flowsheet " + name;
            }

            // Opening is deferred at Input priority like the simulation layout.
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                this.ShowFlowsheetScreen(flowsheetname);
            }), System.Windows.Threading.DispatcherPriority.Input);
        }


        /// <summary>
        /// Performs the processing that occurs when the active screen of the shell changes.
        /// </summary>
        /// <param name="oldScreen">The old screen.</param>
        /// <param name="newScreen">The new screen.</param>
        protected override void OnActiveScreenChanged(BelneLia.Visualisation.CommonShell.ScreenContentControl oldScreen, BelneLia.Visualisation.CommonShell.ScreenContentControl newScreen)
        {
            // The PFD notification is based on ActiveDocumentScreen, not on newScreen, so it fires
            // whenever the active document screen is a PFD control.
            BelneLia.RensaVex.Modules.HysysFlowsheet.HysysPfdControl pfdscreen = this.ActiveDocumentScreen as BelneLia.RensaVex.Modules.HysysFlowsheet.HysysPfdControl;

            if (pfdscreen != null)
            {
                pfdscreen.OnViewChanged();
            }

            // The old browser is told it was deactivated before the new one is activated, and both
            // happen before the base handler runs.
            if (oldScreen is Belnelia.ExchangerDesign.Infrastructure.IEDRBrowserActiveChanged)
            {
                (oldScreen as Belnelia.ExchangerDesign.Infrastructure.IEDRBrowserActiveChanged).BrowserDeactived();
            }

            if (newScreen is Belnelia.ExchangerDesign.Infrastructure.IEDRBrowserActiveChanged)
            {
                (newScreen as Belnelia.ExchangerDesign.Infrastructure.IEDRBrowserActiveChanged).BrowserActive();
            }

            base.OnActiveScreenChanged(oldScreen, newScreen);

        }

        /// <summary>
        /// When both forms exist, the session's client window changes only if the handles differ.
        /// With only a new form, the window is always set. With no new form it is reset to 0 only
        /// when the new screen is not a PFD screen either, so a PFD screen leaves the current
        /// window in place.
        /// </summary>
        private void UpdateSsnClientWindow(BelneLia.RensaVex.Modules.HysysApplication.HysysFormContentHost oldform, BelneLia.RensaVex.Modules.HysysApplication.HysysFormContentHost newform, bool notPFDEither)
        {

            if (newform != null && oldform != null)
            {
                // In this case we just need to change client windows if the 
                // non-PFD form is using a different browser control

                if (newform.GetClientWindow() != oldform.GetClientWindow())
                {
                    IAppSsn.setClientWindow(newform.GetClientWindow());
                }
            }
            else
            {
                // If PFD (or other) form is active, use it instead
                if (newform != null)
                {
                    // Becoming active

                    IAppSsn.setClientWindow(newform.GetClientWindow());
                }
                else
                {
                    // Becoming inactive

                    if (notPFDEither)
                    {
                        IAppSsn.setClientWindow(0);
                    }
                }
            }

        }
        /// <summary>
        /// Called when the active document screen changes.
        /// </summary>
        /// <param name="oldScreen">The old screen.</param>
        /// <param name="newScreen">The new screen.</param>
        protected override void OnActiveDocumentScreenChanged(BelneLia.Visualisation.CommonShell.ScreenContentControl oldScreen, BelneLia.Visualisation.CommonShell.ScreenContentControl newScreen)
        {
            // Either cast yields null when the screen is not a form host, and each branch below
            // treats that as leaving or entering a non-form screen.
            BelneLia.RensaVex.Modules.HysysApplication.HysysFormContentHost newForm = newScreen as BelneLia.RensaVex.Modules.HysysApplication.HysysFormContentHost;

            BelneLia.RensaVex.Modules.HysysApplication.HysysFormContentHost oldform = (oldScreen as BelneLia.RensaVex.Modules.HysysApplication.HysysFormContentHost);

            // StopNavigateToOilManager is reset on every change and set to true only when a move
            // into or out of oil is cancelled.
            StopNavigateToOilManager = false;

            // While the case is closing, oil and calibration environments are neither entered nor
            // left.
            if (!ClosingCase)
            {
                // Enter oil if navigating between non-oil bundle to OIL oil bundle
                BelneLia.RensaVex.Modules.HysysApplication.HysysFormScreenSubject formSubjectNew = newForm == null ?
                                                                                null : newForm.ScreenSubject as BelneLia.RensaVex.Modules.HysysApplication.HysysFormScreenSubject;

                BelneLia.RensaVex.Modules.HysysApplication.HysysFormScreenSubject formSubjectOld = oldform == null ?
                                                                                null : oldform.ScreenSubject as BelneLia.RensaVex.Modules.HysysApplication.HysysFormScreenSubject;

                // Entering oil from a non-oil screen, or from none, is allowed only when the
                // session value reads 1. The enter message is then deferred on the Dispatcher.
                if (formSubjectNew != null && formSubjectNew.IsOil)
                {
                    if (formSubjectOld == null || !formSubjectOld.IsOil)
                    {
                        if (IAppSsn.GetSpecValueFromSession("Document.0/FluidPkgMgr.300:Boolean.303") == 1)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                IAppSsn.ToWPFActivate();
                                IAppSsn.SendMsgToSession("Document.0:EnterOil");
                                IAppSsn.ToWPFReady();
                            }));
                        }
                        else
                        {
                            // navigate back to previous screen when cancel entering oil
                            NavigateActiveHistoryBackward();
                            // On refusal the history steps back, a message box is shown, and the
                            // method returns before the base handler and palette updates run.
                            System.Windows.MessageBox.Show(BelneLia.RensaVex.Localization.HysysShellRes.OilMessageBox, BelneLia.RensaVex.Infrastructure.SystemEnvironment.ApplicationName);
                            StopNavigateToOilManager = true;
                            return;
                        }                        
                    }
                }
                else if (formSubjectNew != null && formSubjectNew.IsCalibration)
                {                   
                    // enter calib environments                    
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        long? handle = formSubjectNew.ShowFormArgs.Parameters["handle"] as long?;
                        IAppSsn.ToWPFActivate();
                        if (handle.Value != IAppSsn.CurrentFlowsheetObject())
                        {
                            IAppSsn.FlowsheetSetEnvironment(handle.Value);
                        }
                        IAppSsn.SendMsgToSession("Document.0/FlowSht.301:EnterCalibEnvironment");
                        IAppSsn.ToWPFReady();
                    }));
                    
                }
                    // Leave oil if navigating from OIL oil bundle to non-Oil bundle
                    if (formSubjectOld != null && formSubjectOld.IsOil)
                    {
                        // The leave-oil check runs regardless of which branch above ran, including
                        // calibration entry. Unlike entering, leaving oil is sent synchronously.
                        if (formSubjectNew == null || !formSubjectNew.IsOil)
                        {
                            if (IAppSsn.GetSpecValueFromSession("Document.0:Boolean.402") == 1)
                            {

                                IAppSsn.ToWPFActivate();
                                IAppSsn.SendMsgToSession("Document.0:LeaveOil");
                                IAppSsn.ToWPFReady();
                                // Only a move into an AFAMBasicScreen clears IsInOilManagedEnvir.
                                if (newScreen is BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMBasicScreen)
                                {
                                    IsInOilManagedEnvir = false;
                                }

                            }
                            else
                            {
                                // When the session value is not 1, leaving is cancelled: history
                                // steps back and the method returns before the base handler runs,
                                // with no message box.
                                NavigateActiveHistoryBackward();
                                StopNavigateToOilManager = true;
                                return;
                            }
                        }
                    }
            }

            // The base handler runs only once no oil move has been cancelled.
            base.OnActiveDocumentScreenChanged(oldScreen, newScreen);

            // notify the IHysysPFDScreen flowsheet navigator palette of the change 
            // before and after.

            BelneLia.RensaVex.Infrastructure.IHysysPFDScreen oldPFDScreen = oldScreen as BelneLia.RensaVex.Infrastructure.IHysysPFDScreen;
            if (oldPFDScreen != null)
            {
                // The old PFD screen is reset with false and the new one with true, so the
                // navigator palette tracks the active flowsheet.
                oldPFDScreen.Reset(false);
            }


            BelneLia.RensaVex.Infrastructure.IHysysPFDScreen pfdscreen = newScreen as BelneLia.RensaVex.Infrastructure.IHysysPFDScreen;

            if (pfdscreen != null)
            {
                pfdscreen.Reset(true);

                // The two palette loops mirror each other. Screens of the older palette type get a
                // new layout only for non-"Flowsheet" types, and screens of the newer type only
                // for the "Flowsheet" type. Any other case closes and reopens the palette.
                foreach (BelneLia.RensaVex.Modules.HysysPalette.HysysPaletteScreen oldcontrol in this.SelectScreens(x => x is BelneLia.RensaVex.Modules.HysysPalette.HysysPaletteScreen))
                {
                    BelneLia.RensaVex.Modules.HysysFlowsheet.HysysPfdScreenSubject subject = newScreen.ScreenSubject as
                        BelneLia.RensaVex.Modules.HysysFlowsheet.HysysPfdScreenSubject;

                    if (subject != null)
                    {
                        string flowsheetprefix = "Flowsheet ";
                        string flsname = subject.FlowsheetPath;
                        if (flsname.StartsWith(flowsheetprefix))
                        {
                            // The "Flowsheet " prefix is stripped before lookup, for example
                            // "Flowsheet Main" becomes "Main" for FlowsheetObjectByName.
                            flsname = flsname.Substring(flowsheetprefix.Length);
                        }

                        BelneLia.RensaVex.Infrastructure.IHysysAppSession isess =
                                            UnityContainer.Resolve<BelneLia.RensaVex.Infrastructure.IHysysAppSession>();

                        long newHandle = isess.FlowsheetObjectByName(flsname);

                        BelneLia.RensaVex.Infrastructure.IHysysViewable newviewable =
                                UnityContainer.Resolve<BelneLia.RensaVex.Infrastructure.IHysysViewableCreator>().GetViewableFromHandle(newHandle);

                        if (CanFlowsheetShowPalette(newviewable))
                        {

                            string configuration = newviewable.GetTextValue("FlowsheetType");
                            if (configuration != "Flowsheet")
                            {
                                // The configuration is the flowsheet type plus "_xml", for example
                                // "Column" gives "Column_xml".
                                oldcontrol.UpdateLayout(new BelneLia.RensaVex.Modules.NewHysysPalette.PaletteScreenSubject()
                                {
                                    OwnerKey = subject.FlowsheetPath,
                                    Handle = newHandle,
                                    Configuration = configuration + "_xml"
                                });
                            }
                            else
                            {
                                ClosePalette();
                                OpenPalette();
                            }
                        }
                        else
                        {
                            // When the flowsheet cannot show a palette, the session hides it, the
                            // palette screen is closed and IsPaletteOpen listeners are notified.
                            isess.ShowPalette(false);
                            ClosePalette();
                            OnPropertyChanged(nameof(IsPaletteOpen));
                        }
                    }
                }
                foreach (BelneLia.RensaVex.Modules.NewHysysPalette.HysysPaletteScreen oldcontrol in this.SelectScreens(x => x is BelneLia.RensaVex.Modules.NewHysysPalette.HysysPaletteScreen))
                {
                    BelneLia.RensaVex.Modules.HysysFlowsheet.HysysPfdScreenSubject subject = newScreen.ScreenSubject as
                        BelneLia.RensaVex.Modules.HysysFlowsheet.HysysPfdScreenSubject;

                    if (subject != null)
                    {
                        string flowsheetprefix = "Flowsheet ";
                        string flsname = subject.FlowsheetPath;
                        if (flsname.StartsWith(flowsheetprefix))
                        {
                            // Same prefix stripping as for the older palette type.
                            flsname = flsname.Substring(flowsheetprefix.Length);
                        }

                        BelneLia.RensaVex.Infrastructure.IHysysAppSession isess =
                                             UnityContainer.Resolve<BelneLia.RensaVex.Infrastructure.IHysysAppSession>();

                        long newHandle = isess.FlowsheetObjectByName(flsname);

                        BelneLia.RensaVex.Infrastructure.IHysysViewable newviewable =
                                        UnityContainer.Resolve<BelneLia.RensaVex.Infrastructure.IHysysViewableCreator>().GetViewableFromHandle(newHandle);

                        if (CanFlowsheetShowPalette(newviewable))
                        {

                            string configuration = newviewable.GetTextValue("FlowsheetType");
                            if (configuration == "Flowsheet")
                            {
                                // With the "Flowsheet" type this gives the configuration
                                // "Flowsheet_xml".
                                oldcontrol.UpdateLayout(new BelneLia.RensaVex.Modules.NewHysysPalette.PaletteScreenSubject()
                                {
                                    OwnerKey = subject.FlowsheetPath,
                                    Handle = newHandle,
                                    Configuration = configuration + "_xml"
                                });
                            }
                            else
                            {
                                ClosePalette();
                                OpenPalette();
                            }
                        }
                        else
                        {
                            // Same hide, close and notify sequence as in the first palette loop.
                            isess.ShowPalette(false);
                            ClosePalette();
                            OnPropertyChanged(nameof(IsPaletteOpen));
                        }
                    }
                }

                if(_showPaletteCommand != null)
                {
                    // Palette command availability and CanPaletteOpen are refreshed only when the
                    // new screen is a PFD screen.
                    _showPaletteCommand.RaiseCanExecuteChanged();

                    OnPropertyChanged(nameof(CanPaletteOpen));
                }
            }

            // The third argument is true when the new screen is not a PFD screen, which decides
            // whether the client window may be reset to 0.
            UpdateSsnClientWindow(oldform, newForm, pfdscreen == null);

            if (oldform != null)
            {
                // The old form is told it lost activation before the new form is told it gained
                // it.
                oldform.OnScreenActivated(false);
            }
            if (newForm != null)
            {
                newForm.OnScreenActivated(true);
            }

            // The document is read again so the checks below use the current mode.
            BelneLia.RensaVex.Infrastructure.IHysysDocument d = (Application as BelneLia.RensaVex.Modules.HysysApplication.HysysApplication).ActiveDocument;

            if (d != null && d.ActiveMode == BelneLia.RensaVex.Infrastructure.ProblemModes.Simulation
               && newScreen != null &&
               newScreen.RequiredContextualTabs.Contains("ColumnInternalRibbonTabKey"))
            {
                // TryResolve lets this step be skipped when no column analysis presenter is
                // registered.
                BelneLia.RensaVex.Infrastructure.IColumnAnalysisPresenter columnAnalysisPresenter = UnityContainer.TryResolve<BelneLia.RensaVex.Infrastructure.IColumnAnalysisPresenter>();
                if (columnAnalysisPresenter != null)
                {
                    BelneLia.RensaVex.Infrastructure.IHysysViewablePresenter viewablePresenter = newScreen as BelneLia.RensaVex.Infrastructure.IHysysViewablePresenter;
                    if (viewablePresenter != null)
                    {
                        // The active column is updated only in Simulation mode, for screens that
                        // require the column internal ribbon tab and expose a viewable.
                        columnAnalysisPresenter.UpdateActiveColumn(newScreen, viewablePresenter.Viewable);
                    }
                }
            }

            // The PSV ribbon is refreshed only when a screen is active and the document is in
            // EquipmentAnalysis mode.
            if (newScreen == null
                || d == null
                || d.ActiveMode != BelneLia.RensaVex.Infrastructure.ProblemModes.EquipmentAnalysis)
            {
                return;
            }

            UnityContainer.Resolve<BelneLia.EquipmentAnalysis.UserInterface.PSVApplication>().UpdateRibbonUI();
        }

        /// <summary>
        /// Called when the screen is closing.
        /// </summary>
        /// <param name="screen">The screen being closed.</param>
        /// <param name="args">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        protected override void OnScreenClosing(BelneLia.Visualisation.CommonShell.ScreenContentControl screen, System.ComponentModel.CancelEventArgs args)
        {
            // Closing is left entirely to the base shell; no extra handling happens here.
            base.OnScreenClosing(screen, args);
        }
        #endregion


    }
}
