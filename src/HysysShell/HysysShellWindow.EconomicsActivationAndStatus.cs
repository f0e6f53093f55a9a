using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using BelneLia.ActivationDashboard;
using BelneLia.ActivationDashboard.EconomicAnalysis;
using BelneLia.ActivationDashboard.Infrastructure;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using BelneLia.AspenCxs.CxsViewModel;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.Localization;											   
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.RensaVex.SummaryGrid.Screens;
using BelneLia.ColumnAnalysis.UserInterfaces;
using BelneLia.Visualisation.CommonShell;
using BelneLia.Visualisation.Controls.Support.Commands;

using HysysShell.Images;
using HysysShell.Infrastructure;

using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;

namespace HysysShell
{
    ///------------------------------------------------------------------------
    /// <summary>
    /// Main module class; the Hysys Shell application.
    /// Performs the setup of the shell's content
    /// </summary>
    /// <remarks>
    /// CommonShellWindow is the main form for the application. It is used to provide the user
    /// with access to the facilities provided by the Common Shell module. 
    /// It extends the CommonShellWindow window class that provides a general purpose application
    /// shell for an application on the BelneLia Visualization Tools.
    /// </remarks>
    ///------------------------------------------------------------------------
    public partial class HysysShellWindow :  CommonShellWindow, IDialogManager, INotifyPropertyChanged
    {
        /// <summary>
        /// update readme Command
        /// </summary>
        public System.Windows.Input.ICommand ViewUpdateReadmeCommand
        {
            get
            {
                if (_ViewUpdateReadmeCommand == null)
                {
                    _ViewUpdateReadmeCommand = new DelegateCommand<object>(
                        ExecuteViewUpdateReadme);
                }

                return _ViewUpdateReadmeCommand;
            }
        }

        private void ExecuteViewUpdateReadme(object arg)
        {
            string uri = "https://support.vendor.example/updates/";

            OpenUriWithDefaultBrowser(uri);
        }

        /// <summary>
        /// Gets Model Summary command.
        /// </summary>
        public ICommand ModelSummaryCommand
        {
            get
            {
                if (_modelSummaryCommand == null)
                {
#if DEBUG
                    HysysAppSingleton.Instance.Log(HysysAppLogLevel.Info, "ModelSummaryCommand bound: " + DateTime.Now.ToString());
#endif

                    _modelSummaryCommand = new DelegateCommand<object>(
                        ExecuteModelSummaryCommand,
                        ModelSummaryIsEnabled);
                }

                return _modelSummaryCommand;
            }
        }

        private void ExecuteModelSummaryCommand(object arg)
        {

#if DEBUG
            HysysAppSingleton.Instance.Log(HysysAppLogLevel.Info, "ExecuteModelSummaryCommand: " + DateTime.Now.ToString());
#endif

            if (HasActiveDocument())
            {
                var start = System.DateTime.Now;

                ShowScreenEventArgs popupArgs = new ShowScreenEventArgs() { ScreenFactoryKey = ScreenFactoryKeys.UOSGFactory, InitialLocation = ScreenLocation.Floating, InitialSize = new Size(800, 600), PaneName = ScreenFactoryKeys.UOSGFactory };

                ShowScreen(popupArgs);

#if DEBUG
                double elapsedTime = (System.DateTime.Now - start).TotalSeconds;

                HysysAppSingleton.Instance.Log(HysysAppLogLevel.Info, "Done ExecuteModelSummaryCommand took " + elapsedTime + " seconds");
#endif
            }
        }

        private bool ModelSummaryIsEnabled(object arg)
        {
            return true;
        }

        public string EconomicsStatus
        {
            get
            {
                if (_economicsStatus == null || _economicsStatus.Length == 0)
                {
                    return "Inactive";
                }
                else if (_economicsStatus.StartsWith("Costing: "))
                {
                    return _economicsStatus.Substring(9);
                }
                else
                {
                    return _economicsStatus;
                }
            }
            set { _economicsStatus = value; }
        }

        /// <summary>
        /// Gets the CostOptions command.
        /// </summary>
        public ICommand CostOptionsCommand
        {
            get
            {
                if (_costOptionsCommand == null)
                {
#if DEBUG
                    HysysAppSingleton.Instance.Log(HysysAppLogLevel.Info, "CostOptionsCommand bound: " + DateTime.Now.ToString());
#endif

                    _costOptionsCommand = new DelegateCommand<object>(
                        ExecuteCostOptionsCommand,
                        ExecuteCostOptionsIsEnabled);
                }

                return _costOptionsCommand;
            }
        }

        private void ExecuteCostOptionsCommand(object arg)
        {
            if (HasActiveDocument())
            {
                IAppSsn.SendMsgToSession("Document.0:View CostingOptionsView");
            }
        }

        private bool ExecuteCostOptionsIsEnabled(object arg)
        {
            return true;
        }

        /// <summary>
        /// Gets or sets whether economics analysios are activated for the simulation
        /// This is used to toggle the enabled/disabling of the economics menu at the top level (plus certain sub-menu items)
        /// It is also used in conjunction with the IsEconomicsAnalysisRunning property to toggle the enabling of 'View Economics' and 
        /// 'Investment Analysis' and 'Send To...'
        /// </summary>
        public bool IsEconomicsAnalysisActivated
        {
            get
            {
                return _isEconomicsAnalysisActivated;
            }
            set
            {
                if (_isEconomicsAnalysisActivated != value)
                {
                    _isEconomicsAnalysisActivated = value;
                    IAppSsn.SendSpecToSession("Document.0:Boolean.200", value ? 1.0 : 0.0);

                    UpdateCostingStatus();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether Auto Evaluate is on for the simulation
        /// </summary>
        public bool IsAutoEvaluateOn
        {
            get
            {
                return _isAutoEvaluateOn;
            }
            set
            {
                if (_isAutoEvaluateOn != value)
                {
                    _isAutoEvaluateOn = value;
                    IAppSsn.SendSpecToSession("Document.0:Boolean.207", value ? 1.0 : 0.0);

                }
            }
        }

        public bool IsAutoEvaluateOnNew
        {
            get
            {
                return _isAutoEvaluateOnNew;
            }
            set
            {
                if (_isAutoEvaluateOnNew != value)
                {
                    _isAutoEvaluateOnNew = value;
                    OnPropertyChanged("IsAutoEvaluateOnNew");
                }
            }
        }

        public bool IsEconomicsAnalysisActivatedNew
        {
            get
            {
                return _isEconomicsAnalysisActivatedNew;
            }
            set
            {
                if (_isEconomicsAnalysisActivatedNew != value)
                {
                    _isEconomicsAnalysisActivatedNew = value;
                    OnPropertyChanged("IsEconomicsAnalysisActivatedNew");
                }
            }
        }

        public ICommand AutoEvaluateCommand
        {
            get
            {
                if (_autoEvaluateCommand == null)
                {
                    _autoEvaluateCommand =
                        new RelayActionCommand<object>(
                            ExecuteAutoEvaluateCommand,
                            CanExecuteAutoEvaluateCommand);
                }

                return _autoEvaluateCommand;
            }
        }
        private void ExecuteAutoEvaluateCommand(object arg)
        {
            if (IsAutoEvaluateOnNew)
            {
                if (!SetAutoEvaluateOn())
                {
                    return;
                }
            }
            else
            {
                if (!SetAutoEvaluateOff())
                {
                    return;
                }
            }

            IEconomicAnalysisAgent eeAgent = UnityContainer.Resolve<IEconomicAnalysisAgent>();
            SynchronizeApplicationAndEconomicsEvaluationDashboard(eeAgent);
        }

        private bool CanExecuteAutoEvaluateCommand(object arg)
        {
            double hasCase = IAppSsn.GetSpecValueFromSession("ExtraData.100");
            if ((hasCase == 0) || (hasCase == HysysAppConstants.FEMPTY) || !IsEconomicsAnalysisActivatedNew)
            {
                return false;
            }

            HysysApplication app = Application as HysysApplication;
            return ((app != null) && (app.ActiveDocument != null));
        }

        /// <summary>
        /// Is Aspen Icarus Installed on machine
        /// </summary>
        public bool IsIcaruInstalled
        {
            get
            {
                return SystemEnvironment.IsIcarusInstalled;
            }
        }

        public ICommand ActivateEconomicsCommand
        {
            get
            {
                if (_activateEconomicsCommand == null)
                {
                    _activateEconomicsCommand =
                        new RelayActionCommand<object>(
                            ExecuteActivateEconomicsCommand,
                            CanExecuteActivateEconomicsCommand);
                }

                return _activateEconomicsCommand;
            }
        }
        private void ExecuteActivateEconomicsCommand(object arg)
        {
            bool isActivate = IsEconomicsAnalysisActivatedNew;

            IEconomicAnalysisAgent eeAgent = UnityContainer.Resolve<IEconomicAnalysisAgent>();
            SynchronizeApplicationAndEconomicsEvaluationDashboard(eeAgent);
            if (isActivate)
            {
                ActivateEconomicsNew();
            }
            else
            {
                DeActivateEconomicsNew();
            }

            UpdateCostingStatusNew();

            if (eeAgent != null)
            {
                eeAgent.CloseDashboard();

                // Can't use commands because they have to alternate between activate and deactivate depending on the status of eeDashboard.
                SynchronizeApplicationAndEconomicsEvaluationDashboard(eeAgent);
            }
        }

        private void SynchronizeApplicationAndEconomicsEvaluationDashboard(IEconomicAnalysisAgent eeAgent)
        {
            if (eeAgent != null)
            {
                var eventAgrs = new SynchronizeApplicationAndDashboardEventArgs()
                {
                    IsActivateEconomicsChecked = IsEconomicsAnalysisActivatedNew,
                    IsAutoEvaluateEconomicsChecked = IsAutoEvaluateOnNew
                };

                eeAgent.SynchronizeApplicationAndDashboard(eventAgrs);
            }
        }

        private bool CanExecuteActivateEconomicsCommand(object arg)
        {
            double hasCase = IAppSsn.GetSpecValueFromSession("ExtraData.100");
            if (hasCase == 0 || hasCase == HysysAppConstants.FEMPTY)
            {
                return false;
            }

            HysysApplication app = Application as HysysApplication;
            return ((app != null) && (app.ActiveDocument != null) && !IsEconomicsAnalysisRunning);
        }

        public bool IsActivatedFromPartialFlowsheetCosting
        {
            get
            {
                return _isActivatedFromPartialFlowsheetCosting;
            }
            set
            {
                _isActivatedFromPartialFlowsheetCosting = value;
            }
        }

        /// <summary>
        /// Activate Economics for sizing and evaluation
        /// </summary>
        /// <param name="isActivatedFromPartialFlowsheetCosting"></param>
        /// <returns> returns true if Activated successfully, otherwise false</returns>
        public bool ActivateEconomicsNew(bool isActivatedFromPartialFlowsheetCosting = false)
        {
            HysysApplication app = Application as HysysApplication;
            string startFileName = null;
            string simFileName = null;
            _isActivatedFromPartialFlowsheetCosting = isActivatedFromPartialFlowsheetCosting;

            if (app != null)
            {
                HysysDocument doc = app.ActiveDocument as HysysDocument;
                if (doc != null)
                {
                    startFileName = doc.RestoreEconFiles(null);
                }
            }
            string tempDir = null;
            if (startFileName == null)
            {
                simFileName = Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
                tempDir = Path.GetTempPath() + simFileName;
                Directory.CreateDirectory(tempDir);
                startFileName = "Nothing " + tempDir + "\\";
            }

            // Activate sends a message to the app to run a command (Dispatcher.BeginInvoke), but this command needs to wait till the next idle because AxPfdCtl may ask for user input (active events EditProcessTask and GetDirection)
            base.Dispatcher.Invoke(DispatcherPriority.ContextIdle, (Action)delegate
            {
                //Clear the warning flags and load the files.
                IAppSsn.SendMsgToSession("Document.0:StartSizing " + startFileName);
            }
            );
            bool check = IAppSsn.GetSpecValueFromSession("Document.0:Boolean.200") == 1.0;

            // Now get te status. If activation fails, restore it back to the Activation Dashboaard already-nitialized-but-off-screen state
            if (!check)
            {
                var eeAgent = UnityContainer.Resolve<IEconomicAnalysisAgent>();
                if (eeAgent != null)
                {
                    eeAgent.SetDashboardStateWithoutAction(DashboardState.NotStarted);
                }
            }
            //Clear temp directory if no files were restored
            if (tempDir != null)
            {
                if (Directory.EnumerateFileSystemEntries(tempDir).Any() == false)
                {
                    Directory.Delete(tempDir);
                }
                else
                {
                    string costingFolderName = IAppSsn.GetSpecTextValueFromSession("Document.0:CostingScenarioName.300");
                    if (simFileName == null)
                    {
                        int folderNameIndex = tempDir.LastIndexOf("\\");
                        simFileName = tempDir.Substring(folderNameIndex + 1);
                    }

                    string fileName = tempDir + "\\" + simFileName + "Cost\\" + costingFolderName + "\\" + costingFolderName + ".izp";
                    HysysDocument doc = app.ActiveDocument as HysysDocument;
                    if (!doc.TempEconFileNames.Contains(fileName))
                    {
                        doc.TempEconFileNames.Add(fileName);
                    }
                }
            }

            IsEconomicsAnalysisActivatedNew = check;

            SynchronizeApplicationAndEconomicsEvaluationDashboard(EconomicAnalysisAgent);
            return check;
        }

        /// <summary>
        /// DeActivate Economics for sizing and evaluation
        /// </summary>
        /// <returns> returns true if DeActivated successfully, otherwise false</returns>
        public bool DeActivateEconomicsNew()
        {
            HysysApplication app = Application as HysysApplication;
            if (app != null)
            {
                HysysDocument doc = app.ActiveDocument as HysysDocument;
                if (doc != null)
                {
                    if (!ClosingCase)
                    {
                        doc.SaveTempEconFiles();
                    }
                }
            }

            IAppSsn.SendSpecToSession("Document.0:Boolean.200", 0.0);

            double isDeactivated = IAppSsn.GetSpecValueFromSession("Document.0:Boolean.200");
            bool check = isDeactivated == 0 || isDeactivated == -1;
            if (!check)
            {
                MessageBox.Show(HysysShellRes.EconomicsAnalysisFailedDeactivated, HysysShellRes.EconomicsAnalysisErrorCaption, MessageBoxButton.OK);
            }
            else
            {
                SetAutoEvaluateOff();
            }

            IsEconomicsAnalysisActivatedNew = !check;

            if (IsOverlaysDisplayChecked)
            {
                IsOverlaysDisplayChecked = IsEconomicsAnalysisActivatedNew;
                DisplayOverlays(IsOverlaysDisplayChecked);
            }

            return check;
        }

        private void DisplayOverlays(bool IsOverlaysDisplayChecked)
        {
            if (EconomicsOverlay != null)
            {
                EconomicsOverlay.DisplayOverlays(IsOverlaysDisplayChecked);
            }
        }
        public IEconomicsOverlay EconomicsOverlay
        {
            get
            {
                if (_economicsOverlay == null)
                {
                    if (UnityContainer.Parent != null)
                    {
                        _economicsOverlay = UnityContainer.Parent.TryResolve<IEconomicsOverlay>();
                    }

                    if (_economicsOverlay == null)
                    {
                        _economicsOverlay = UnityContainer.TryResolve<IEconomicsOverlay>();
                    }
                }

                return _economicsOverlay;
            }
        }

        public bool SetAutoEvaluateOn()
        {
            IAppSsn.SendSpecToSession("Document.0:Boolean.207", 1.0);

            bool check = IAppSsn.GetSpecValueFromSession("Document.0:Boolean.207") == 1.0;
            if (!check)
            {
                MessageBox.Show(HysysShellRes.EconomicsAnalysisFailedAutoEvaluateOn, HysysShellRes.EconomicsAnalysisErrorCaption, MessageBoxButton.OK);
            }

            IsAutoEvaluateOnNew = check;

            return check;
        }

        public bool SetAutoEvaluateOff()
        {
            IAppSsn.SendSpecToSession("Document.0:Boolean.207", 0.0);

            bool check = IAppSsn.GetSpecValueFromSession("Document.0:Boolean.207") == 0.0;
            if (!check)
            {
                MessageBox.Show(HysysShellRes.EconomicsAnalysisFailedAutoEvaluateOff, HysysShellRes.EconomicsAnalysisErrorCaption, MessageBoxButton.OK);
            }

            IsAutoEvaluateOnNew = !check;

            return check;
        }

        /// <summary>
        /// GetEconomicsStatusNew
        /// </summary>
        /// <returns></returns>
        private string GetEconomicsStatusNew()
        {
            string str = IAppSsn.GetSpecTextValueFromSession("Document.0:CostingSysStatus.300");
            if (string.IsNullOrEmpty(str))
            {
                return "Inactive";
            }
            else if (str.StartsWith("Costing: "))
            {
                return str.Substring(9);
            }
            else
            {
                return str;
            }
        }

        /// <summary>
        /// GetEconomicsStatusNew
        /// </summary>
        /// <param name="statusString"></param>
        /// <param name="statusCode"></param>
        private void GetEconomicsStatusNew(out string statusString, out int statusCode)
        {
            string str = IAppSsn.GetSpecTextValueFromSession("Document.0:CostingSysStatus.300");
            statusCode = (int)IAppSsn.GetSpecValueFromSession("Document.0:CostingSysStatus.300");
            if (string.IsNullOrEmpty(str))
            {
                statusString = "Inactive";
            }
            else if (str.StartsWith("Costing: "))
            {
                statusString = str.Substring(9);
            }
            else
            {
                statusString = str;
            }
        }

        private IEconomicAnalysisAgent EconomicAnalysisAgent
        {
            get
            {
                if (_economicAnalysisAgent == null)
                {
                    _economicAnalysisAgent = UnityContainer.Resolve<IEconomicAnalysisAgent>();
                }

                return _economicAnalysisAgent;
            }
        }

        /// <summary>
        /// UpdateCostingStatusNew
        /// </summary>
        public void UpdateCostingStatusNew()
        {
            if (!EconomicAnalysisAgent.IsStopEconomicAnalysisOnMidRun)
            {
                IAppSsn.SendMsgToSession("EE_RefreshData");
                IAppSsn.WPFEraseLoggedScriptCommand();
                UpdateCostingStatusRibbonNew();
            }
        }

        /// <summary>
        /// UpdateCostingStatusRibbonNew
        /// </summary>
        private void UpdateCostingStatusRibbonNew()
        {
            //Refresh the requery the commands            
            if (_loadSimulationDataCommand != null)
                _loadSimulationDataCommand.RaiseCanExecuteChanged();
            if (_mapSimulationDataCommand != null)
                _mapSimulationDataCommand.RaiseCanExecuteChanged();
            if (_sizeSimulationDataCommand != null)
                _sizeSimulationDataCommand.RaiseCanExecuteChanged();
            if (_evaluateSimulationDataCommand != null)
                _evaluateSimulationDataCommand.RaiseCanExecuteChanged();
            if (_viewEquipmentSummaryCommand != null)
                _viewEquipmentSummaryCommand.RaiseCanExecuteChanged();
            if (_reinitScenarioCommand != null)
                _reinitScenarioCommand.RaiseCanExecuteChanged();
            
            if (_openInvestmentAnalysisCommand != null)
                _openInvestmentAnalysisCommand.RaiseCanExecuteChanged();
            
            if (_sendToEconomicCommand != null)
                _sendToEconomicCommand.RaiseCanExecuteChanged();

            if (_activateEconomicsCommand != null)
            {
                _activateEconomicsCommand.RaiseCanExecuteChanged();
            }

            if (_autoEvaluateCommand != null)
            {
                _autoEvaluateCommand.RaiseCanExecuteChanged();
            }

            string statusText;
            int statusCode;
            GetEconomicsStatusNew(out statusText , out statusCode);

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

            var summaryScreenContentControl = FindNamedPaneScreen(ScreenFactoryKeys.ICSGFactory);

            bool updateView = false;
            switch (statusText)
            {
                case "Loading...":
                    MappingIcon = ImageResources.Wait;
                    ltMapping.RaiseWaitingEvent();
                    SizingIcon = null;
                    EvaluationIcon = null;
                    updateView = true;
                    break;
                case "Loaded":
                    MappingIcon = ImageResources.StatusInputChanged16;
                    SizingIcon = null;
                    EvaluationIcon = null;
                    break;
                case "Failed Loading":
                    MappingIcon = ImageResources.StatusError16;
                    SizingIcon = ImageResources.StatusError16;
                    EvaluationIcon = ImageResources.StatusError16;
                    break;

                case "Mapping...":
                    MappingIcon = ImageResources.Wait;
                    ltMapping.RaiseWaitingEvent();
                    SizingIcon = null;
                    EvaluationIcon = null;
                    updateView = true;
                    break;
                case "Mapped":
                    MappingIcon = ImageResources.StatusComplete16;
                    SizingIcon = ImageResources.StatusInputChanged16;
                    EvaluationIcon = null;
                    if (summaryScreenContentControl != null)
                    { 
                        (summaryScreenContentControl as EquipmentDataSummaryGridScreen).EventAggregator.GetEvent<UpdateUIEvent>().Publish(new UpdateUIEventArgs { Hint = "ICSG" });
                    }                 
                    break;
                case "Failed Mapping":
                    MappingIcon = ImageResources.StatusError16;
                    SizingIcon = ImageResources.StatusError16;
                    EvaluationIcon = ImageResources.StatusError16;
                    break;

                case "Sizing...":
                    MappingIcon = ImageResources.StatusComplete16;
                    SizingIcon = ImageResources.Wait;
                    ltSizing.RaiseWaitingEvent();
                    EvaluationIcon = null;
                    updateView = true;
                    break;
                case "Sized":
                    MappingIcon = ImageResources.StatusComplete16;
                    SizingIcon = ImageResources.StatusComplete16;
                    EvaluationIcon = ImageResources.StatusInputChanged16;
                    break;
                case "Failed Sizing":
                    MappingIcon = ImageResources.StatusComplete16;
                    SizingIcon = ImageResources.StatusError16;
                    EvaluationIcon = ImageResources.StatusError16;
                    break;

                case "Evaluating...":
                    MappingIcon = ImageResources.StatusComplete16;
                    SizingIcon = ImageResources.StatusComplete16;
                    EvaluationIcon = ImageResources.Wait;
                    ltEvaluation.RaiseWaitingEvent();
                    updateView = true;

                    break;
                case "Evaluated":
                    MappingIcon = ImageResources.StatusComplete16;
                    SizingIcon = ImageResources.StatusComplete16;
                    EvaluationIcon = ImageResources.StatusComplete16;

                    //Refresh overlays if already displayed
                    if (IsAutoEvaluateOnNew && IsOverlaysDisplayChecked)
                    {
                        DisplayOverlays(IsOverlaysDisplayChecked);
                    }

                    if (summaryScreenContentControl != null)
                    {
                        (summaryScreenContentControl as EquipmentDataSummaryGridScreen).EventAggregator.GetEvent<UpdateUIEvent>().Publish(new UpdateUIEventArgs { Hint = "ICSG" });
                    }

                    break;
                case "Failed Evaluating":
                    MappingIcon = ImageResources.StatusComplete16;
                    SizingIcon = ImageResources.StatusComplete16;
                    EvaluationIcon = ImageResources.StatusError16;
                    break;

                case "Unmapping...":
                    MappingIcon = ImageResources.Wait;
                    ltMapping.RaiseWaitingEvent();
                    SizingIcon = ImageResources.StatusInputChanged16;
                    EvaluationIcon = ImageResources.StatusInputChanged16;
                    updateView = true;
                    break;
                case "Unmapped":
                    MappingIcon = ImageResources.StatusComplete16;
                    SizingIcon = ImageResources.StatusInputChanged16;
                    EvaluationIcon = ImageResources.StatusInputChanged16;
                    break;
                case "Failed Unmapping":
                    MappingIcon = ImageResources.StatusError16;
                    SizingIcon = ImageResources.StatusInputChanged16;
                    EvaluationIcon = ImageResources.StatusInputChanged16;
                    break;

                case "Sim Changed":
                    MappingIcon = ImageResources.StatusInputChanged16;
                    SizingIcon = ImageResources.StatusInputChanged16;
                    EvaluationIcon = ImageResources.StatusInputChanged16;
                    break;
                default:
                    MappingIcon = null;
                    SizingIcon = null;
                    EvaluationIcon = null;
                    break;
            }

            if (!updateView)
            {
                _isEvaluating = false;
            }

            var eeAgent = UnityContainer.Resolve<IEconomicAnalysisAgent>();
            if (eeAgent != null)
            {
                if (eeAgent.IsPartialFlowsheetCosting && !eeAgent.IsPartialFlowsheetCostingCompleted)
                {
                    statusText = HysysShellRes.EEDashboard_PartialCosting;
                    statusCode = 1000;
                }
                else if (eeAgent.IsPartialFlowsheetCosting && eeAgent.IsPartialFlowsheetCostingCompleted)
                {
                    statusText = HysysShellRes.EEDashboard_PartialCostingCompleted;
                    statusCode = 1001;
                }

                eeAgent.RefreshDashboard(updateView, statusText, statusCode);
            }
        }

        /// <summary>
        /// Returns if economic analysis is running or not
        /// </summary>
        public bool IsEconomicsAnalysisRunning
        {
            get
            {
                string statusText = GetEconomicsStatusNew();
                bool analysisRunning = false;

                if (string.Equals(statusText, "Sizing...") || string.Equals(statusText, "Evaluating...") || string.Equals(statusText, "Mapping...") || string.Equals(statusText, "Unmapping...") || string.Equals(statusText, "Loading..."))
                {
                    analysisRunning = true;
                }

                if (EconomicAnalysisAgent.IsStopEconomicAnalysisOnMidRun | analysisRunning)
                {
                    IAppSsn.SendMsgToSession("EE_RefreshData");
                    statusText = GetEconomicsStatusNew();
                    IAppSsn.WPFEraseLoggedScriptCommand();
                }

                analysisRunning = false;
                if (string.Equals(statusText, "Loading...") || string.Equals(statusText, "Mapping...") || string.Equals(statusText, "Sizing...") || string.Equals(statusText, "Evaluating...") || string.Equals(statusText, "Unmapping..."))
                {
                    analysisRunning = true;
                }

                return analysisRunning;
            }
        }

        private bool EconomicsActionsIsEnabledNew(object arg)
        {
            bool onOff = false;
            HysysApplication app = Application as HysysApplication;

            if (app != null && app.ActiveDocument != null) /*economic analysis commands are enabled by checking 
                                                           the active document, after usage of WPF Open commands, instead of checking the IAppSsn function*/
            {
                onOff = IAppSsn.GetSpecValueFromSession("Document.0:Boolean.201") != 0;
            }

            if (onOff && IsEconomicsAnalysisRunning)
            {
                onOff = false;
            }

            return onOff;
        }

        /// <summary>
        /// OnCostingStatusUpdatedEvent
        /// </summary>
        /// <param name="args"></param>
        private void OnCostingStatusUpdatedEvent(EventArgs args)
        {
            UpdateCostingStatus();
        }

        /// <summary>
        /// UpdateCostingStatus
        /// </summary>
        public void UpdateCostingStatus()
        {
            IsEconomicsAnalysisActivated = IAppSsn.GetSpecValueFromSession("Document.0:Boolean.200") != 0;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("IsEconomicsAnalysisActivated"));
            }

            IsAutoEvaluateOn = IAppSsn.GetSpecValueFromSession("Document.0:Boolean.207") != 0;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("IsAutoEvaluateOn"));
            }

            IAppSsn.SendMsgToSession("EE_RefreshData");
            IAppSsn.WPFEraseLoggedScriptCommand();
            EconomicsStatus = IAppSsn.GetSpecTextValueFromSession("Document.0:CostingSysStatus.300");

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("EconomicsStatus"));
            }

            // Update new stuff
            UpdateCostingStatusRibbon();
            UpdateEconomicDashBoard();
        }

        private void UpdateEconomicDashBoard()
        {
        }

        public ImageSource MappingIcon
        {
            get
            {
                return _mappingIcon;
            }
            set
            {
                _mappingIcon = value;
                OnPropertyChanged("MappingIcon");
            }
        }

        public ImageSource SizingIcon
        {
            get
            {
                return _sizingIcon;
            }
            set
            {
                _sizingIcon = value;
                OnPropertyChanged("SizingIcon");
            }
        }

        public ImageSource EvaluationIcon
        {
            get
            {
                return _evaluationIcon;
            }
            set
            {
                _evaluationIcon = value;
                OnPropertyChanged("EvaluationIcon");
            }
        }

    }
}
