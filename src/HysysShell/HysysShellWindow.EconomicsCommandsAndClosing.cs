/*
 * Drives the economics stage of the shell window: ribbon commands send text messages to the
 * session through IAppSsn, and each one then refreshes status through UpdateCostingStatusNew.
 * UpdateCostingStatusRibbon turns the current EconomicsStatus string into the three stage icons
 * for mapping, sizing and evaluation, and into the waiting state of their indicators. Commands are
 * created lazily by their getters and cached in fields, so a status refresh can only re-query the
 * commands that have already been created. The same partial class also toggles the message pane
 * and the energy dashboard. It also runs the window's closing sequence, which first checks guard
 * conditions that can cancel the close and then tears down the session in a fixed order.
 */
using Belnelia.EnergyAnalysis.Integration;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Serialization;

using BelneLia.Visualisation.CommonShell;
using BelneLia.Visualisation.Controls.Support.Commands;

using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.AspenPlus.AddInContracts;

using BelneLia.ActivationDashboard.Infrastructure.Contracts;


using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
namespace HysysShell
{
    public partial class HysysShellWindow : CommonShellWindow, IDialogManager
    {
        /// <summary>
        /// Reads two session spec values into the static enable flags, where zero means disabled
        /// and any other value means enabled. It then re-queries every command created so far,
        /// stops all stage indicators, and sets the icons for the current EconomicsStatus.
        /// </summary>
        private void UpdateCostingStatusRibbon()
        {
            if (IAppSsn.GetSpecValueFromSession("Document.0:Boolean.201") == 0)
            {
                IsEconomicsAnalysisEnabled = false;
            }
            else
            {
                IsEconomicsAnalysisEnabled = true;
            }

            if (IAppSsn.GetSpecValueFromSession("Document.0:Boolean.202") == 0)
            {
                IsEconomicsInvestmentAnalysisEnabled = false;
            }
            else
            {
                IsEconomicsInvestmentAnalysisEnabled = true;
            }

            // Each command field stays null until its getter first runs, so only commands that a
            // binding has already requested get a CanExecuteChanged notification.
            if (_loadSimulationDataCommand != null)
            {
                _loadSimulationDataCommand.RaiseCanExecuteChanged();
            }

            if (_mapSimulationDataCommand != null)
            {
                _mapSimulationDataCommand.RaiseCanExecuteChanged();
            }

            if (_sizeSimulationDataCommand != null)
            {
                _sizeSimulationDataCommand.RaiseCanExecuteChanged();
            }

            if (_evaluateSimulationDataCommand != null)
            {
                _evaluateSimulationDataCommand.RaiseCanExecuteChanged();
            }

            if (_viewEquipmentSummaryCommand != null)
            {
                _viewEquipmentSummaryCommand.RaiseCanExecuteChanged();
            }

            if (_reinitScenarioCommand != null)
            {
                _reinitScenarioCommand.RaiseCanExecuteChanged();
            }

            if (_openInvestmentAnalysisCommand != null)
            {
                _openInvestmentAnalysisCommand.RaiseCanExecuteChanged();
            }

            if (_sendToEconomicCommand != null)
            {
                _sendToEconomicCommand.RaiseCanExecuteChanged();
            }

            // All three indicators are stopped before the switch, so after the switch only the
            // stage named by the status is waiting. For example, when the status moves from
            // "Mapping..." to "Sizing...", ltMapping stops here and ltSizing starts below.
            if (ltMapping.IsWaiting)
            {
                ltMapping.RaiseStopWaitingEvent();
            }

            if (ltSizing.IsWaiting)
            {
                ltSizing.RaiseStopWaitingEvent();
            }

            if (ltEvaluation.IsWaiting)
            {
                ltEvaluation.RaiseStopWaitingEvent();
            }

            // The summary grid pane is looked up by the same key that
            // ExecuteViewEquipmentSummaryCommand uses as its pane name. The result is null when
            // that pane is not open.
            ScreenContentControl screen = FindNamedPaneScreen(Infrastructure.ScreenFactoryKeys.ICSGFactory);
            // The match is exact and case-sensitive on the status text. Any status not listed
            // here, such as "Activated" or "Inactive", falls to the default case and clears all
            // three icons.
            switch( EconomicsStatus )
            {
                case "Loading...":
                    MappingIcon = Images.ImageResources.Wait;
                    ltMapping.RaiseWaitingEvent();
                    SizingIcon = null;
                    EvaluationIcon = null;
                break;
            
                case "Loaded":
                    MappingIcon = Images.ImageResources.StatusInputChanged16;
                    SizingIcon = null;
                    EvaluationIcon = null;
                break;
            
               case "Failed Loading":
                    MappingIcon = Images.ImageResources.StatusError16;
                    SizingIcon = Images.ImageResources.StatusError16;
                    EvaluationIcon = Images.ImageResources.StatusError16;
               break;
            
                case "Mapping...":
                    MappingIcon = Images.ImageResources.Wait;
                    ltMapping.RaiseWaitingEvent();
                    SizingIcon = null;
                    EvaluationIcon = null;
                    break;

                // A finished mapping marks sizing as the next step with the input-changed icon and
                // tells an open summary grid to refresh. Evaluation still has no icon at this
                // point.
                case "Mapped":
                    MappingIcon = Images.ImageResources.StatusComplete16;
                    SizingIcon = Images.ImageResources.StatusInputChanged16;
                    EvaluationIcon = null;
                    // The refresh goes out through the grid screen's own event aggregator with
                    // hint "ICSG". Nothing is sent when the pane is closed.
                    if (screen != null)
                    {
                        (screen as BelneLia.RensaVex.SummaryGrid.Screens.EquipmentDataSummaryGridScreen).EventAggregator.GetEvent<BelneLia.RensaVex.Infrastructure.Events.UpdateUIEvent>().Publish(new BelneLia.RensaVex.Infrastructure.Events.UpdateUIEventArgs() { Hint = "ICSG" });
                    }
                break;
            
                case "Failed Mapping":
                    MappingIcon = Images.ImageResources.StatusError16;
                    SizingIcon = Images.ImageResources.StatusError16;
                    EvaluationIcon =  Images.ImageResources.StatusError16;
                break;
            
                case "Sizing...":
                    MappingIcon = Images.ImageResources.StatusComplete16;
                    SizingIcon = Images.ImageResources.Wait;
                    ltSizing.RaiseWaitingEvent();
                    EvaluationIcon = null;
                break;
            
                case "Sized":
                    MappingIcon = Images.ImageResources.StatusComplete16;
                    SizingIcon = Images.ImageResources.StatusComplete16;
                    EvaluationIcon = Images.ImageResources.StatusInputChanged16;
                break;
            
                // A sizing failure leaves mapping shown as complete but marks both sizing and
                // evaluation as failed, because evaluation depends on sizing.
                case "Failed Sizing":
                    MappingIcon = Images.ImageResources.StatusComplete16;
                    SizingIcon = Images.ImageResources.StatusError16;
                    EvaluationIcon = Images.ImageResources.StatusError16;
                break;
            
                case "Evaluating...":
                    MappingIcon = Images.ImageResources.StatusComplete16;
                    SizingIcon = Images.ImageResources.StatusComplete16;
                    EvaluationIcon = Images.ImageResources.Wait;
                    ltEvaluation.RaiseWaitingEvent();
                break;
            
                case "Evaluated":
                    MappingIcon = Images.ImageResources.StatusComplete16;
                    SizingIcon = Images.ImageResources.StatusComplete16;
                    EvaluationIcon = Images.ImageResources.StatusComplete16;
                    // As in "Mapped", the open summary grid is told to refresh with hint "ICSG",
                    // so it shows the evaluated results.
                    if (screen != null)
                    {
                        (screen as BelneLia.RensaVex.SummaryGrid.Screens.EquipmentDataSummaryGridScreen).EventAggregator.GetEvent<BelneLia.RensaVex.Infrastructure.Events.UpdateUIEvent>().Publish(new BelneLia.RensaVex.Infrastructure.Events.UpdateUIEventArgs() { Hint = "ICSG" });
                    }
                break;
            
                case "Failed Evaluating":
                    MappingIcon = Images.ImageResources.StatusComplete16;
                    SizingIcon = Images.ImageResources.StatusComplete16;
                    EvaluationIcon = Images.ImageResources.StatusError16;
                break;
            
                // Unmapping shows mapping as waiting and marks the later two stages as needing
                // rerun, instead of clearing their icons.
                case "Unmapping...":
                    MappingIcon = Images.ImageResources.Wait;
                    ltMapping.RaiseWaitingEvent();
                    SizingIcon = Images.ImageResources.StatusInputChanged16;
                    EvaluationIcon = Images.ImageResources.StatusInputChanged16;
                break;
            
                case "Unmapped":
                    MappingIcon =Images.ImageResources.StatusComplete16;
                    SizingIcon = Images.ImageResources.StatusInputChanged16;
                    EvaluationIcon = Images.ImageResources.StatusInputChanged16;
                break;
            
                case "Failed Unmapping":
                    MappingIcon = Images.ImageResources.StatusError16;
                    SizingIcon = Images.ImageResources.StatusInputChanged16;
                    EvaluationIcon = Images.ImageResources.StatusInputChanged16;
                    break;

                case "Simulation Changed":
                    MappingIcon = Images.ImageResources.StatusInputChanged16;
                    SizingIcon = Images.ImageResources.StatusInputChanged16;
                    EvaluationIcon = Images.ImageResources.StatusInputChanged16;
                break;
            
                // An empty or unknown status leaves the ribbon with no stage icons at all.
                default:
                    MappingIcon = null;
                    SizingIcon =null;
                    EvaluationIcon = null;
                break;
            
           }
        }

        /// <summary>
        /// Gets or sets a value indicating whether economics analysis is enabled for this case
        /// </summary>
        public static bool IsEconomicsAnalysisEnabled
        {
            // The backing field is static, so the value is shared by every window instance and is
            // rewritten on each call to UpdateCostingStatusRibbon.
            get
            {
                return _isEconomicsAnalysisEnabled;
            }
            set
            {
                _isEconomicsAnalysisEnabled = value;
            }
        }

        /// <summary>
        /// Checks if the economics actions apply
        /// </summary>
        /// <param name="arg">null</param>
        /// <returns>whether economics analysis is enabled</returns>
        private bool EconomicsActionsIsEnabled(object arg)
        {
            // Returns the cached flag and makes no session query; the flag is only as current as
            // the last UpdateCostingStatusRibbon call.
            return _isEconomicsAnalysisEnabled;
        }

        /// <summary>
        /// Gets or sets a value indicating whether investment analysis is enabled for this case
        /// </summary>
        public static bool IsEconomicsInvestmentAnalysisEnabled
        {
            // This value is also static and is refreshed from the same session read as the
            // economics flag.
            get
            {
                return _isEconomicsInvestmentAnalysisEnabled;
            }
            set
            {
                _isEconomicsInvestmentAnalysisEnabled = value;
            }
        }

        /// <summary>
        /// Checks if the command to send to investment analysis applies
        /// </summary>
        /// <param name="arg">null</param>
        /// <returns>whether investment analysis is enabled</returns>
        private bool EconomicsInvestmentAnalysisIsEnabled(object arg)
        {
            // Unlike the static flag, this check reads the session spec directly each time it
            // runs. It returns false when the application is not a HysysApplication or when there
            // is no active document.
            bool isEnabled = false;
            HysysApplication currentApp = this.Application as HysysApplication;
            if (currentApp != null && currentApp.ActiveDocument != null)
            {
                isEnabled = (IAppSsn.GetSpecValueFromSession("Document.0:Boolean.202") != 0);
            }
            return isEnabled;
        }

        public ICommand LoadSimulationDataCommand
        {
            get
            {
                if (_loadSimulationDataCommand == null)
                {
                    // The command's can-execute check is EconomicsActionsIsEnabledNew. Re-queries
                    // triggered by UpdateCostingStatusRibbon re-evaluate that check.
                    _loadSimulationDataCommand = new DelegateCommand<object>(ExecuteLoadSimulationDataCommand, EconomicsActionsIsEnabledNew);
                }

                return _loadSimulationDataCommand;
            }
        }

        private void ExecuteLoadSimulationDataCommand(object arg)
        {
            // The message is sent before the refresh, so UpdateCostingStatusNew sees whatever
            // status the session reports after handling it.
            IAppSsn.SendMsgToSession("EE_DoLoadData");
            this.UpdateCostingStatusNew();
        }



        public ICommand MapSimulationDataCommand
        {
            get
            {
                if (_mapSimulationDataCommand == null)
                {
                    _mapSimulationDataCommand = new DelegateCommand<object>(ExecuteMapSimulationDataCommand, EconomicsActionsIsEnabledNew);
                }

                return _mapSimulationDataCommand;
            }
        }

        private void ExecuteMapSimulationDataCommand(object arg)
        {
            IAppSsn.SendMsgToSession("EE_DoMapping");
            this.UpdateCostingStatusNew();
        }



        public ICommand SizeSimulationDataCommand
        {
            get
            {
                if (_sizeSimulationDataCommand == null)
                {
                    _sizeSimulationDataCommand = new DelegateCommand<object>(ExecuteSizeSimulationDataCommand, EconomicsActionsIsEnabledNew);
                }
                
                return _sizeSimulationDataCommand;
            }
        }
        
        private void ExecuteSizeSimulationDataCommand(object arg)
        {
            // After a failed load no sizing request is sent, but the status is still refreshed so
            // the ribbon shows the failure.
            if (!string.Equals(GetEconomicsStatusNew(), "Failed Loading"))
            {
                IAppSsn.SendMsgToSession("EE_DoSizing");
            }
            this.UpdateCostingStatusNew();
        }



        public ICommand EvaluateSimulationDataCommand
        {
            get
            {
                if (_evaluateSimulationDataCommand == null)
                {
                    _evaluateSimulationDataCommand = new DelegateCommand<object>(ExecuteEvaluateSimulationDataCommand, EconomicsActionsIsEnabledNew);
                }

                return _evaluateSimulationDataCommand;
            }
        }

        /// <summary>
        /// Executes the EvaluateSimulationDataCommand command
        /// </summary>
        /// <param name="arg">null</param>
        public void ExecuteEvaluateSimulationDataCommand(object arg)
        {
            // The flag is set before any message is sent, whichever branch below is taken.
            _isEvaluating = true;
            string status = GetEconomicsStatusNew();
            // Only these five statuses request a direct costing run. Any other status, for example
            // "Failed Sizing" or "Simulation Changed", sends the silent-run message instead. The
            // comparison is ordinal and case-sensitive.
            if (String.Equals(status, "Evaluated") || String.Equals(status, "Sized") || String.Equals(status, "Mapped") || String.Equals(status, "Activated") || String.Equals(status, "Loaded"))
            {
                IAppSsn.SendMsgToSession("EE_DoCosting");
            }
            else
            {
                IAppSsn.SendMsgToSession("EE_SilentRun");
            }
            this.UpdateCostingStatusNew();
        }
        public void RunEconomicEvaluationSilently()
        {
            // Sends the silent-run message whatever the current status is, skipping the status
            // test used by ExecuteEvaluateSimulationDataCommand.
            _isEvaluating = true;
            IAppSsn.SendMsgToSession("EE_SilentRun");
            this.UpdateCostingStatusNew();
        }


        /// <summary>
        /// Creates or gets the "ViewEquipmentSummary" command
        /// </summary>
        public ICommand ViewEquipmentSummaryCommand
        {
            get
            {
                if (_viewEquipmentSummaryCommand == null)
                {
                    _viewEquipmentSummaryCommand = new DelegateCommand<object>(ExecuteViewEquipmentSummaryCommand, EconomicsActionsIsEnabledNew);
                }

                return _viewEquipmentSummaryCommand;
            }
        }

        /// <summary>
        /// View Equipment Sumary
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteViewEquipmentSummaryCommand(object arg)
        {
            // Nothing happens without an active document. Otherwise the grid opens floating at 800
            // by 600, with a pane name equal to its factory key so that FindNamedPaneScreen can
            // find it later.
            if (HasActiveDocument())
            {
                this.ShowScreen(new ShowScreenEventArgs()
                {
                    ScreenFactoryKey = Infrastructure.ScreenFactoryKeys.ICSGFactory,
                    InitialLocation = ScreenLocation.Floating,
                    InitialSize = new Size(800, 600),
                    PaneName = Infrastructure.ScreenFactoryKeys.ICSGFactory
                }
                );
            }
        }



        public ICommand ReinitScenarioCommand
        {
            get
            {
                if (_reinitScenarioCommand == null)
                {
                    _reinitScenarioCommand = new DelegateCommand<object>(ExecuteReinitScenarioCommand, EconomicsActionsIsEnabledNew);
                }

                return _reinitScenarioCommand;
            }
        }

        private void ExecuteReinitScenarioCommand(object arg)
        {
            // The restart message goes first and the status is read afterwards. The cleanup below
            // runs only if the session reports "Inactive" after the restart.
            IAppSsn.SendMsgToSession("EE_Restart");
            if (string.Equals(GetEconomicsStatusNew(), "Inactive"))//Deactivated
            {
                HysysApplication currApp = this.Application as HysysApplication;
                if (currApp != null)
                {
                    HysysDocument currDocument = currApp.ActiveDocument as HysysDocument;
                    if (currDocument != null)
                    {
                        // Temporary economics files are deleted for the scenario name the session
                        // currently holds, and only when the active document is a HysysDocument.
                        string costingScenario = IAppSsn.GetSpecTextValueFromSession("Document.0:CostingScenarioName.300");
                        currDocument.DeleteScenarioTempEconFiles(costingScenario);
                    }
                }
                // Each of the two flags is written back as 0 only when it is nonzero, so no spec
                // is sent when it is already clear.
                if (IAppSsn.GetSpecValueFromSession("Document.0:Boolean.200") != 0)
                {
                    IAppSsn.SendSpecToSession("Document.0:Boolean.200", 0);
                }
                if (IAppSsn.GetSpecValueFromSession("Document.0:Boolean.207") != 0)
                {
                    IAppSsn.SendSpecToSession("Document.0:Boolean.207", 0);
                }


                //Deactivate the buttons
                this.IsEconomicsAnalysisActivatedNew = false;
                this.IsAutoEvaluateOnNew = false;
                if (this.IsOverlaysDisplayChecked)
                {
                    // IsEconomicsAnalysisActivatedNew was just set to false, so this unchecks the
                    // overlays and hides them. Overlays that were already unchecked are left
                    // alone.
                    this.IsOverlaysDisplayChecked = this.IsEconomicsAnalysisActivatedNew;
                    this.DisplayOverlays(this.IsOverlaysDisplayChecked);
                }
                //Display the economics
                this.UpdateCostingStatusNew();

                // The agent closes its dashboard first, and only then is the application
                // synchronized with it, so the sync runs against a closed dashboard.
                IEconomicAnalysisAgent economicAgent = UnityContainer.Resolve<IEconomicAnalysisAgent>();
                if (economicAgent != null)
                {
                    economicAgent.CloseDashboard();

                    SynchronizeApplicationAndEconomicsEvaluationDashboard(economicAgent);
                }
            }
        }

        public ICommand OpenInvestmentAnalysisCommand
        {
            get
            {
                if (_openInvestmentAnalysisCommand == null)
                {
                    // This command alone among the economics commands uses the live session check
                    // rather than EconomicsActionsIsEnabledNew.
                    _openInvestmentAnalysisCommand = new DelegateCommand<object>(ExecuteOpenInvestmentAnalysisCommand, EconomicsInvestmentAnalysisIsEnabled);
                }

                return _openInvestmentAnalysisCommand;
            }
        }

        private void ExecuteOpenInvestmentAnalysisCommand(object arg)
        {
            IAppSsn.SendMsgToSession("EE_DoAnalysis");
            this.UpdateCostingStatusNew();
        }

        /// <summary>
        /// Gets the SendToEconomicCommand command
        /// </summary>
        public ICommand SendToEconomicCommand
        {
            get
            {
                if (_sendToEconomicCommand == null)
                {
                    _sendToEconomicCommand = new DelegateCommand<object>(ExecuteSendToEconomic, CanExecuteSendToEconomic);
                }

                return _sendToEconomicCommand;
            }
        }

        /// <summary>
        /// Checks if the command to send to IPE applies or not
        /// </summary>
        /// <param name="arg">null</param>
        /// <returns>True or false</returns>
        private bool CanExecuteSendToEconomic(object arg)
        {
            // Returns true only when there is an active document, the scenario id from
            // ExtraData.100 is neither 0 nor FEMPTY, and the Boolean.200 spec is not exactly 1.
            // For example, an id of 5 with the flag at 0 enables the command.
            HysysApplication currentApp = this.Application as HysysApplication;
            if (currentApp != null && currentApp.ActiveDocument != null)
            {
                double costingScenarioID = IAppSsn.GetSpecValueFromSession("ExtraData.100");
                if (costingScenarioID != 0 && costingScenarioID != HysysAppConstants.FEMPTY)
                {
                    // The logged script command is erased on both id branches, right after the
                    // spec read.
                    IAppSsn.WPFEraseLoggedScriptCommand();

                    // The test here is equality with 1, not non-zero as in the other flag checks
                    // in this class.
                    if (IAppSsn.GetSpecValueFromSession("Document.0:Boolean.200") == 1)
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    IAppSsn.WPFEraseLoggedScriptCommand();
                }
            }
            return false;
        }


        /// <summary>
        /// Executes the SendToEconomicCommand command
        /// </summary>
        /// <param name="arg">null</param>
        private void ExecuteSendToEconomic(object arg)
        {
            // The link request is followed by a status refresh, like the other economics commands.
            IAppSsn.SendMsgToSession("LinkCaseToIPE");
            this.UpdateCostingStatusNew();
        }

        #region ShowMessage Command Handler

        /// <summary>
        /// Gets the ShowMessagesCommand command
        /// </summary>
        public ICommand ShowMessagesCommand
        {
            get
            {
                if (_showMessagesCommand == null)
                {
                    // Cached after the first read, so every binding shares one command instance.
                    _showMessagesCommand = new RelayActionCommand<object>(
                        ExecuteShowMessagesCommand,
                        CanExecuteShowMessagesCommand);
                }

                return _showMessagesCommand;
            }
        }

        /// <summary>
        /// Executes the ShowMessagesCommand command
        /// </summary>
        /// <param name="arg">ignored</param>
        private void ExecuteShowMessagesCommand(object arg)
        {
            // Unknown and Flowsheet modes toggle the general message view, and PsvCase toggles the
            // PSV message screen. Any other mode changes no pane but still raises the property
            // change below.
            if (this.ActiveMode == ProblemModes.Unknown)
            {
                SwitchMessagePaneVisibility(Infrastructure.ScreenFactoryKeys.MessageViewFactory);
            }
            else if (this.ActiveMode == ProblemModes.Flowsheet)
            {
                SwitchMessagePaneVisibility(Infrastructure.ScreenFactoryKeys.MessageViewFactory);
            }
            else if (this.ActiveMode == ProblemModes.PsvCase)
            {
                SwitchMessagePaneVisibility("PsvMessageScreen");
            }
            OnPropertyChanged("HasMessagePaneDisplayed");
        }

        /// <summary>
        /// Checks if the command applies
        /// </summary>
        /// <param name="arg">ignored</param>
        /// <returns>True</returns>
        private bool CanExecuteShowMessagesCommand(object arg)
        {
            // Raising the change on every can-execute query makes bindings to
            // HasMessagePaneDisplayed re-read it whenever commands are re-queried. The command
            // itself is never disabled.
            OnPropertyChanged("HasMessagePaneDisplayed");
            return true;
        }

        /// <summary>
        /// Gets wether the message pane is displayed
        /// </summary>
        public bool HasMessagePaneDisplayed
        {
            get
            {
                // The && parts bind before the ||. In PsvCase mode only the PSV pane counts; in
                // every other mode only the general message pane counts.
                return (ActiveMode != ProblemModes.PsvCase && FindNamedPaneScreen(Infrastructure.ScreenFactoryKeys.MessageViewFactory) != null)
                    || ActiveMode == ProblemModes.PsvCase && FindNamedPaneScreen("PsvMessageScreen") != null;
            }
        }

        /// <summary>
        /// Gets the current application ActiveMode
        /// </summary>
        public ProblemModes ActiveMode => ((Application as HysysApplication)?.ActiveDocument?.ActiveMode) ?? ProblemModes.Flowsheet;


        /// <summary>
        /// Switches the message pane visibility for a certain viewkey
        /// </summary>
        /// <param name="key">view key</param>
        void SwitchMessagePaneVisibility(string key)
        {
            // Whether to close or open is decided from HasMessagePaneDisplayed, which depends on
            // ActiveMode rather than on the key passed in. The key only names the pane that is
            // closed or opened, docked right.
            if (HasMessagePaneDisplayed)
            {
                this.CloseNamedPane(key);
            }
            else
            {
                this.ShowScreen(new ShowScreenEventArgs()
                {
                    PaneName = key,
                    ScreenFactoryKey = key,
                    InitialLocation = ScreenLocation.DockRight,
                    InitialSize = new Size(100, 100)
                });
            }
        }

        #endregion

        #region  ShowDashboard Command Handler



        #region HasDashboardDisplayed Dependency Property

        public bool HasDashboardDisplayed
        {
            // Written by CanExecuteShowDashboardCommand on each can-execute query, so it follows
            // the dashboard's presence only as often as the command is re-queried.
            get { return (bool)this.GetValue(HasDashboardDisplayedProperty); }
            set { this.SetValue(HasDashboardDisplayedProperty, value); }
        }

        #endregion

        public ICommand ShowDashboardCommand
        {
            get
            {
                if (_showDashboardCommand == null)
                {
                    _showDashboardCommand = new RelayActionCommand<object>(
                        ExecuteShowDashboardCommand,
                        CanExecuteShowDashboardCommand);
                }

                return _showDashboardCommand;
            }
        }

        private void ExecuteShowDashboardCommand(object arg)
        {
            // Acts as a toggle: an open dashboard is closed and the method returns, and otherwise
            // a new floating dashboard is shown.
            ScreenContentControl dashboard = ActiveDashboardScreen;
            if (dashboard != null)
            {
                // When energy analysis is not activated, the agent's NeedSaveClose is cleared
                // before the dashboard closes.
                if (!StartEnergyAnalysis.IsActivated())
                {
                    IEnergyAnalysisAgent energyAgent = this.UnityContainer.Resolve<IEnergyAnalysisAgent>();
                    if (energyAgent != null)
                    {
                        energyAgent.NeedSaveClose = false;
                    }
                }
                CloseScreen(dashboard);
                return;
            }

            this.ShowScreen(new ShowScreenEventArgs()
            {
                InitialLocation = ScreenLocation.Floating,
                ScreenFactoryKey = "DashboardScreenFactoryKey"
            });
        }

        public ScreenContentControl ActiveDashboardScreen
        {
            get
            {
                // Finds the first open screen that is an ActivationForm. The result is null when
                // no dashboard is open.
                return FindScreen(x => x is BelneLia.ActivationDashboard.EnergyAnalysis.ActivationForm) as BelneLia.ActivationDashboard.EnergyAnalysis.ActivationForm;
            }
        }

        /// <summary>
        /// Unlike the command handler, this brings an already open dashboard to the front instead
        /// of closing it.
        /// </summary>
        private void ShowDashboard()
        {
            ScreenContentControl dashboard = ActiveDashboardScreen;
            if (dashboard != null)
            {
                dashboard.Activate();
                return;
            }

            this.ShowScreen(new ShowScreenEventArgs()
            {
                InitialLocation = ScreenLocation.Floating,
                ScreenFactoryKey = "DashboardScreenFactoryKey"
            });
        }

        private bool CanExecuteShowDashboardCommand(object arg)
        {
            // Recording the dashboard state here is a side effect of every can-execute query. The
            // command is enabled only in the simulation environment.
            HasDashboardDisplayed = (ActiveDashboardScreen != null);
            if (IsSimulationEnvironment())
            {
                return true;
            }

            return false;
        }

        private bool CanDashboardCostingNavigated()
        {
            return true;
        }

        public bool IsEnergyDashboardInstalled()
        {
            var energyHelper = new RensaVexUnmanagedWrapper.EnergyAnalysisHelp();
            // The helper is constructed just above, so the null-conditional never short-circuits,
            // and the result is whatever IsEnabled returns.
            return (energyHelper?.IsEnabled()).GetValueOrDefault();
        }

        #endregion

        public void ForceShutdown()
        {
            // The flag makes OnClosing skip its guard checks and prompts. Application shutdown
            // then closes this window through that path.
            _closeWithNoQuestions = true;
            System.Windows.Application.Current.Shutdown();
        }

        private void CloseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        #region CommonShell standard behavior
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Guard checks run in order, and each one can cancel the close: input lock or an
            // unfinished global update, a running economics analysis, the result of
            // SaveDirtyDocuments, and finally CheckEndSession.
            if (!_closeWithNoQuestions)
            {
                // This cancel returns without calling base.OnClosing.
                if (_lockedForInput || !_finishedGlobalUpdate)
                {
                    e.Cancel = true;
                    return;
                }

                // Unlike the other guards, this cancel still passes the event to base.OnClosing
                // before returning.
                if (IsEconomicsAnalysisRunning)
                {
                    e.Cancel = true;
                    base.OnClosing(e);
                    return;
                }
                HysysApplication hysysApp = this.Application as HysysApplication;
                // A true result from SaveDirtyDocuments(true) cancels the close.
                if (hysysApp != null && hysysApp.SaveDirtyDocuments(true))
                {
                    e.Cancel = true;
                    return;
                }

                if (!IAppSsn.CheckEndSession())
                {
                    e.Cancel = true;
                    return;
                }
            }

            //Send end of session event
            if (this.UnityContainer != null)
            {
                // The exit event is published only when a container exists. Once the guards pass,
                // teardown continues from here whether or not the close was forced.
                this.UnityContainer.Resolve<IEventAggregator>().GetEvent<AOLExitEvent>().Publish(new AOLExitEventArgs());
            }

            //Store the position of the window before close, where the next session places it (Left and Top)
            if (WindowState != WindowState.Minimized)
            {
                // A minimized window's Left and Top are not saved, so the last position before
                // minimizing is kept.
                SystemEnvironment.SavedWindowPosition = new System.Windows.Point(Left, Top);
            }

            // Save out the last known view sizes.
            var serializer = new XmlSerializer(typeof(List<HysysFormContentSizeCache>));
            using (System.IO.TextWriter writer = new System.IO.StringWriter())
            {
                try
                {
                    // The known sizes are serialized into a string setting. A serialization
                    // failure is logged as a warning and closing goes on.
                    serializer.Serialize(writer, HysysFormContentHost.KnownSizes);
                    SystemEnvironment.LastViewSizes = writer.ToString();
                }
                catch (Exception)
                {
                    SystemEnvironment.Logger.Log("Failed to serialize known view sizes", Microsoft.Practices.Composite.Logging.Category.Warn, Microsoft.Practices.Composite.Logging.Priority.High);
                }
            }

            if (SystemEnvironment.ApplicationSettings != null)
            {
                try
                {
                    SystemEnvironment.ApplicationSettings.Save();
                }
                catch (Exception ex)
                {
                    // Only I/O and configuration errors are logged and ignored. Any other
                    // exception is rethrown out of OnClosing and stops the rest of the teardown.
                    if (ex is System.IO.IOException || ex is System.Configuration.ConfigurationException)
                    {
                        SystemEnvironment.Logger.Log("Failed to save UI configuartion", Microsoft.Practices.Composite.Logging.Category.Warn, Microsoft.Practices.Composite.Logging.Priority.High);
                    }
                    else
                    {
                        throw;
                    }
                }
            }

            // Queued WPF updates are suspended before the dispatch helper stops and the session
            // exits.
            HysHelperSignalWPFQueue.SuspendUpdate(true);

            // All WPF timer should be ended before calling ExitSession.
            if (myTaskDispatchHelper != null)
            {
                myTaskDispatchHelper.Stop();
            }

            //Announce that the session is end and resources can be liberated
            this.UnityContainer.Resolve<IEventAggregator>().GetEvent<SessionEndEvent>().Publish(new SessionEndEventArgs());

            //Set the member to determine that the case is closing.
            ClosingCase = true;
            
            //Manually close all the screens.
            this.CloseAllScreens();

            // The window is hidden before the session exit, so it disappears while the slower
            // shutdown work runs.
            this.Visibility = Visibility.Hidden;

            //This disable the message shown when you try to interact with the application 
            //while it is finalizing the task.
            this.Dispatcher.Invoke(delegate { }, DispatcherPriority.Loaded);

            // ExitSession goes out only after the timers are stopped, SessionEndEvent is
            // published, and all screens are closed.
            IAppSsn.SendMsgToSession("ExitSession");

            if (EnergyAnalysisInstance != null)
            {
                EnergyAnalysisInstance.Dispose();
            }

            //This disable the message shown when you try to interact with the application 
            //while it is finalizing the task.
            this.Dispatcher.Invoke(delegate { }, DispatcherPriority.Loaded);

            // base.OnClosing runs last, after the session has ended, and with e.Cancel unchanged
            // on this path.
            base.OnClosing(e);


        }

        protected override void OnClosed(EventArgs e)
        {
            try
            {
                // Any exception from the base close is swallowed, so closing the window never
                // throws from here.
                base.OnClosed(e);
            }
            catch
            {
                //We don't really care sometimes, as we are brutally saying goodbye.
            }
        }
        #endregion

        #region Online Doc

        public ICommand ShowOnlineDocumentationCommand
        {
            get
            {
                if (_showOnlineDocumentationCommand == null)
                {
                    // The command has no can-execute check. Documentation is opened with the
                    // internal application name, two empty strings, and the internal and external
                    // version strings.
                    _showOnlineDocumentationCommand = new RelayActionCommand<Object>(delegate (Object obj)
                    {
                        try
                        {
                            BelneLia.AESTraining.AESTrainingDoc.AESTrainingDoc objDocs = new BelneLia.AESTraining.AESTrainingDoc.AESTrainingDoc();
                            objDocs.OpenDocumentation(SystemEnvironment.ApplicationInternalName, "", "", SystemEnvironment.InternalVersionString,SystemEnvironment.ExternalVersionString);
                        }
                        catch (Exception ex)
                        {
                            // Failures are logged through ExceptionHelper and not rethrown, so a
                            // documentation error does not leave the command handler.
                            ExceptionHelper.Log(ex, UnityContainer, SystemEnvironment.ApplicationName, "HysysShellWindow.ShowOnlineDocumentationCommand", true);
                        }
                    });
                }
                return _showOnlineDocumentationCommand;
            }
        }

 
        #endregion
    }
}
