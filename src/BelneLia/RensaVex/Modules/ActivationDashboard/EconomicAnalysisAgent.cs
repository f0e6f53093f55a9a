namespace BelneLia.RensaVex.Modules.ActivationDashboard
{
    #region Using Directives

    using BelneLia.ActivationDashboard.Infrastructure.Contracts;
    using BelneLia.RensaVex.Infrastructure;
    using BelneLia.RensaVex.Infrastructure.Events;
    using BelneLia.RensaVex.Localization;
    using BelneLia.RensaVex.Modules.HysysApplication;
    using BelneLia.RensaVex.SummaryGrid.Screens;

    using BelneLia.Visualisation.CommonShell;

    using HysysShell;
    using HysysShell.Infrastructure;


    using Microsoft.Practices.Composite.Events;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows;

    using Adb = BelneLia.Adb.Interfaces;

    using Acs = BelneLia.Adb.Acs;
    using BelneLia.ActivationDashboard.EconomicAnalysis;
    using System.Windows.Threading;

    #endregion

    /// <summary>
    /// Singleton class, handle economis analysis 
    /// </summary>
    public class EconomicAnalysisAgent : IEconomicAnalysisAgent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EconomicAnalysisAgent" /> class.
        /// </summary>
        /// <param name="container">Container for shell UI components using Microsoft Unity</param>
        /// <exception cref="ArgumentNullException">Container in Null!</exception>
        public EconomicAnalysisAgent(IUnityContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            this._container = container;

            this._app = this._container.Resolve<IHysysApplication>() as HysysApplication;
            this._shellWindow = this._app == null ? null : this._app.ActiveWindow as HysysShellWindow;

            this._costunits = String.Empty;
            this._wtunits = String.Empty;

            this._shellApp = this._container.Resolve<IShellApplication>();
            this._IAppSsn = this._container.Resolve<IHysysAppSession>();

            IEventAggregator eventAggregator = this._container.Resolve<IEventAggregator>();
            eventAggregator.GetEvent<ActiveDocumentChangedEvent>().Subscribe(this.OnActiveDocumentChangedEvent);

            // The count is static, so it counts every instance the container creates, not one per
            // document.
            _countOfCreatedInstances++;
        }

        #region Interface

        /// <summary>
        /// Gets a value indicating whether is economis analys running
        /// </summary>
        public bool IsEconomicsAnalysisRunning
        {
            get
            {
                if (this._shellWindow == null || this.ActiveDocument == null)
                {
                    return false;
                }
                return this._shellWindow.IsEconomicsAnalysisRunning;
            }
        }

        /// <summary>
        /// Close dashboard
        /// </summary>
        public event EventHandler CloseDashboardEvent;

        public event EventHandler DocumentCloseEvent;


        /// <summary>
        /// Close Dashboard Event caller
        /// </summary>
        public void CloseDashboard()
        {
            if (this.CloseDashboardEvent != null)
            {
                this.CloseDashboardEvent(this, EventArgs.Empty);
            }

            // Subscribers are notified before the data share handles are dropped.
            this.ReleaseAcsTop();
        }

        /// <summary>
        /// Gets a value indicating whether gets if economis window is ready.
        /// </summary>
        public bool IsReady
        {
            get
            {
                // This reads _shellWindow without a null check, so it needs a shell window to
                // exist.
                double readyVal = _shellWindow.IAppSsn.GetSpecValueFromSession("ExtraData.100");
                // Both zero and the session's empty marker mean "not ready".
                return (readyVal != 0) && (readyVal != HysysAppConstants.FEMPTY);

            }
        }

        /// <summary>
        /// Gets a value indicating whether is EA installad.
        /// </summary>
        public bool IsInstalled
        {
            get { return SystemEnvironment.IsIcarusInstalled; }
        }

        /// <summary>
        /// Gets a value indicating whether is input complete
        /// </summary>
        public bool IsInputComplete
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the active document of the application.
        /// </summary>
        private HysysDocument ActiveDocument
        {
            get
            {
                if (this._app != null)
                {
                    return this._app.ActiveDocument as HysysDocument;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsEconomisAnalysisAutoRun
        /// </summary>
        public bool IsEconomisAnalysisAutoRun
        {
            get
            {
                if (_shellWindow == null)
                {
                    return false;
                }

                return _shellWindow.IsAutoEvaluateOnNew;
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsEconomisAnalysisActivated
        /// </summary>
        public bool IsEconomisAnalysisActivated
        {
            get
            {
                if (this._shellWindow == null)
                {
                    return false;
                }
                return this._shellWindow.IsEconomicsAnalysisActivatedNew;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether stop Analysis is on mid run.
        /// </summary>
        public bool IsStopEconomicAnalysisOnMidRun
        {
            get { return this._isStopEconomicAnalysisOnMidRun; }
            set { this._isStopEconomicAnalysisOnMidRun = value; }
        }

        /// <summary>
        /// Gets or sets the cost units of the economics project
        /// </summary>
        public string CostUnits
        {
            get { return _costunits; }
            set { _costunits = value; }
        }

        /// <summary>
        /// Gets or sets weight of equipment based on user settings
        /// </summary>
        public string WeightUnits
        {
            get { return _wtunits; }
            set { _wtunits = value; }
        }


        /// <summary>
        /// Gets or sets  a value indicating whether to do partial flowsheet costing
        /// </summary>
        public bool IsPartialFlowsheetCosting
        {
            get
            {
                return _isPartialFlowsheetCosting;
            }
            set
            {
                _isPartialFlowsheetCosting = value;                
            }
        }

        /// <summary>
        /// Gets or sets  a value indicating whether partial flowsheet costing is completed
        /// </summary>
        public bool IsPartialFlowsheetCostingCompleted
        {
            get
            {
                return _isPartialFlowsheetCostingCompleted;
            }
            set
            {
                _isPartialFlowsheetCostingCompleted = value;
            }
        }

        /// <summary>
        /// Gets or sets  a value indicating whether is the first time to do partial flowsheet costing
        /// It is a flag to identify whether it is the first time to ask user a question 
        /// "Economics selected process blocks? "(SHELL_SP_Financials_Ask_Process_Analysis). 
        /// Please pay attention that the flag should be used with IsEconomicsActivated as below: 
        /// bool a = _shellWindow.IsActivatedFromPartialFlowsheetCosting && !IsPartialFlowsheetCostingCompletedOnce 
        /// (It means that IsActivatedFromPartialFlowsheetCosting AND IsPartialFlowsheetCostingCompletedOnce are false.). 
        ///a is  true means this is the first time to ask user a question. 
        /// </summary>
        public bool IsPartialFlowsheetCostingCompletedOnce
        {
            get
            {
                return _isPartialFlowsheetCostingCompletedOnce;
            }
            set
            {
                _isPartialFlowsheetCostingCompletedOnce = value;
            }
        }

        #endregion
        #region Private Fields


        /// <summary>
        /// Luse unity container for manage ciarius objects.
        /// </summary>
        private readonly IUnityContainer _container;
        private readonly HysysApplication _app = null;

        /// <summary>
        /// Hysys shell window
        /// </summary>
        private readonly HysysShellWindow _shellWindow = null;

        /// <summary>
        /// RensaVex UI shell application.
        /// </summary>
        private readonly IShellApplication _shellApp = null;

        /// <summary>
        /// Hysys Application session.
        /// </summary>
        private readonly IHysysAppSession _IAppSsn = null;

        /// <summary>
        /// Adb record top.
        /// </summary>
        private Adb.IAdbTop _acsTop = null;

        /// <summary>
        /// Acs top record.
        /// </summary>
        private Acs.AcsTopRecord _acsTopRecord = null;

        /// <summary>
        /// Units (USD) of cost based of user settings dependenc on versions
        /// </summary>
        private string _costunits;

        /// <summary>
        /// Weight (Pounds) based on user units settings
        /// </summary>
        private string _wtunits;

        /// <summary>
        /// Getting data from AspenShareData format containing ADB values
        /// </summary>
        private RequestDataCategory _category;

        /// <summary>
        /// Get the List of utilities
        /// </summary>
        private List<string> _utillist;

        /// <summary>
        /// Get the cost
        /// </summary>
        private List<EquipmentCostItem> _costdataitems = new List<EquipmentCostItem>();

        /// <summary>
        /// Get the utility
        /// </summary>
        private List<EquipmentUtilCostData> _utildataitems = null;

        /// <summary>
        /// Field shows when Mind Run economics can be stopped.
        /// </summary>
        private bool _isStopEconomicAnalysisOnMidRun;

        /// <summary>
        /// The flag of entrying into partial process costing
        /// </summary>
        private bool _isPartialFlowsheetCosting = false;

        /// <summary>
        /// The flag of partial process costing completed
        /// </summary>
        private bool _isPartialFlowsheetCostingCompleted = false;

        /// <summary>
        /// The flag of the first time to ask user a question "Economics selected process blocks? " 
        /// (SHELL_SP_Financials_Ask_Process_Analysis). Please pay attention that the flag should be used with
        /// IsEconomicsActivated like this: 
        /// bool a = _shellWindow.IsActivatedFromPartialFlowsheetCosting && !IsPartialFlowsheetCostingCompletedOnce 
        /// (It means that IsActivatedFromPartialFlowsheetCosting and IsPartialFlowsheetCostingCompletedOnce are false.). 
        /// a is  true that means this is the first time to ask user a question.  
        /// </summary>
        private bool _isPartialFlowsheetCostingCompletedOnce = false;


                /// <summary>
        /// Count of created instances of EconomicAnalysisAgent (be changed earlier when proccessor create new instance)
        /// </summary>
        private static int _countOfCreatedInstances = 0;



        #endregion


        #region Private fields for partial flowsheet costing
        /// <summary>
        /// The dialog for partial flowsheet costing
        /// </summary>
        private PartialProcessCostInProcessDialog _partialProcessCostInProcessDialog = null;

        /// <summary>
        /// The array of selected unitoperation names for partial process costing
        /// </summary>
        private string[] _arrayOfPartialFlowsheetBlocksToCost;

        /// <summary>
        /// The window for showing the results of partial flowsheet costing
        /// </summary>
        private EquipmentCostWindow _equipCostWindow = null;


        /// <summary>
        /// The cost unit of economic analysis project
        /// </summary>
        private string _pCostUnits;

        /// <summary>
        /// The weight of equipment based on user settings.
        /// </summary>
        private string _pWeightUnits;

        /// <summary>
        /// The utility cost unit of the economic analysis project.
        /// </summary>
        private string _pUtilityCostUnits;

        /// <summary>
        /// The list of data items which will be displayed on the result window of partial flowsheet costing
        /// </summary>
        private List<BelneLia.ActivationDashboard.Infrastructure.Contracts.EquipmentCostItem> _pCostDataItems = new List<BelneLia.ActivationDashboard.Infrastructure.Contracts.EquipmentCostItem>();


        /// <summary>
        /// Records the information about the window for showing the result  of partial flowsheet costing
        /// </summary>
        private WindowInfo _equipCostWindowInfo = null;


        /// <summary>
        /// Records the state whether the result window is closed by user or by program
        /// </summary>
        private bool _isEquipCostWindowClosedNotByUser = false;

        private bool bSkipCalculation = false;

        private bool bIsCostDataLoading = false;

        private bool _partialProcessCostCanceled = false;
        #endregion

        /// <summary>
        /// Define runnable when activation dashboard
        /// </summary>        
        public void OnDashboardRunning()
        {
            if (_shellWindow == null || ActiveDocument == null)
            {
                return;
            }


            // Auto-evaluate is switched on before the run, and a run starts only when the evaluate
            // command is available.
            if (_shellWindow.IsAutoEvaluateOnNew == false)
            {
                _shellWindow.SetAutoEvaluateOn();
            }

            if (_shellWindow.EvaluateSimulationDataCommand.CanExecute(null))
            {               
                _shellWindow.RunEconomicEvaluationSilently();
            }
        }

        /// <summary>
        /// Define activate behaivode. Starting economics analysis
        /// </summary>
        /// <param name="args"></param>
        public void OnDashboardActivating(CancelEventArgs args)
        {
            if (_shellWindow == null || ActiveDocument == null)
            {
                return;
            }  

            // The record built here is discarded. InitAcsTop at the end creates the record that is
            // kept.
            new BelneLia.Adb.Acs.AcsTopRecord(ActiveDocument.AspenDataShare);

            if (this.UpdateDashboardStatusTextEvent != null)
            {
                this.UpdateDashboardStatusTextEvent(
                    this,
                    new UpdateDashboardStatusTextEventArgs { StatusText = HysysShellRes.EEDashboard_SettingUp });
            }

            // A failed activation vetoes the dashboard change. A failed auto-evaluate does not
            // veto it, but it skips the status update and the record setup below.
            if (_shellWindow.ActivateEconomicsNew(false) == false)
            {
                args.Cancel = true;
                return;
            } 
            if (_shellWindow.SetAutoEvaluateOn() == false)
            {
                args.Cancel = false;
                return;                
            }  
            _shellWindow.UpdateCostingStatusNew(); 


            InitAcsTop();
        }

        /// <summary>
        /// Define deactivate behaviour. Stopping economics analysis
        /// </summary>
        /// <param name="args"></param>
        public void OnDashboardDeactivating(CancelEventArgs args)
        {
            if (_shellWindow == null || ActiveDocument == null)
            {
                return;
            }

            // A failed deactivation keeps the dashboard open, and the data share handles stay in
            // place.
            if (_shellWindow.DeActivateEconomicsNew() == false)
            {
                args.Cancel = true;
                return;
            }
            _shellWindow.UpdateCostingStatusNew();

            ReleaseAcsTop();
        }

        #region private methods
        /// <summary>
        /// Initializes the ACS top.
        /// </summary>
        private void InitAcsTop()
        {
            _acsTop = null;
            _acsTopRecord = null;

            _acsTop = ActiveDocument == null ? null : ActiveDocument.AspenDataShare;
            if (_acsTop != null)
            {
                _acsTopRecord = new Acs.AcsTopRecord(_acsTop);
            }
        }

        /// <summary>
        /// Releases the ACS top.
        /// </summary>
        private void ReleaseAcsTop()
        {
            _acsTopRecord = null;
            _acsTop = null;
        }

        /// <summary>
        /// Activate second dashboard by parameter
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public void OnDashboardNavigationCommand(string parameter = "Default")
        {
            if (string.IsNullOrEmpty(parameter))
            {
                return;
            }

            string realParameter1 = parameter.ToUpper();

            switch (realParameter1)
            {
                // "CAPITAL" and any unknown parameter open tab 0. Matching uses the upper-cased
                // value, so case does not matter.
                case "CAPITAL":
                default: SetEEGridTab(0); OpenEEGrid(); break;
                case "UTILITY": SetEEGridTab(1); OpenEEGrid(); break;              
                case "EQUIPMENT": SetEEGridTab(3); OpenEEGrid(); break;
            }
        }

        /// <summary>
        /// Open Captier when user is clicked 'Detail...' hyperlink
        /// </summary>
        private void OpenEEGrid()
        {
            if (_shellWindow == null || ActiveDocument == null)
            {
                return;
            }
           _shellWindow.IAppSsn.SendMsgToSession("EE_ViewICSG");
           
        }  

        /// <summary>
        /// Define differente tabs in Captier grid
        /// </summary>
        /// <param name="index"></param>
        /// 
        private void SetEEGridTab(int index)
        {
            if (_shellWindow == null || ActiveDocument == null)
            {
                return;
            }
            _shellWindow.IAppSsn.SendSpecToSession("Document.0:ICSGSlectedTabIndex", index);
        }
        
        #endregion

        /// <summary>
        /// Start refreshing dashboard when economics analysis is runing
        /// </summary>
        /// <param name="isRunning">Define if include running equipment</param>
        /// <param name="statusMessage">Message when running</param>
        /// <param name="statusCode">Define running code</param>
        public void RefreshDashboard(bool isRunning, string statusMessage, int statusCode)
        {
            if (this.RefreshDashboardEvent != null)
            {
                this.RefreshDashboardEvent(
                    this,
                    new RunningEventArgs() { IsRunning = isRunning, StatusMessage = statusMessage, StatusCode = statusCode });

            }
        }

       

        /// <summary>
        /// Gets the data from economics queue
        /// </summary>
        /// <returns>Returns a collection of EquipmentUtilCostData</returns>
        public IEnumerable<EquipmentUtilCostData> OnDashboardGetEquipmentUtilCostData()
        {
            // The category must be set before ReadAspenDataShare, because GetBlocks chooses its
            // output list from it. The utility names are gathered first, since each row needs one
            // column per utility.
            _category = RequestDataCategory._utilitydata;
            this.GetEEUtilities();

            if (_utildataitems == null)
            {
                _utildataitems = new List<EquipmentUtilCostData>();
            }
            else
            {
                _utildataitems.Clear();
            }

            this.ReadAspenDataShare();

            return _utildataitems;
        }

        /// <summary>
        /// Gets the ACS .Utilities formwork.
        /// </summary>
        private void GetEEUtilities()
        {
            Acs.AcsTopRecord acsTopRecord = this.AdsTopRecord();

            if (acsTopRecord == null || acsTopRecord.Record == null)
            {
                return;
            }

            if (_utillist == null)
            {
                _utillist = new List<string>();
            }
            else
                _utillist.Clear();

            if (acsTopRecord.Utilities != null)
            {
                int length = acsTopRecord.Utilities.Length;
                for (int index = 0; index < length; ++index)
                {
                    _utillist.Add(acsTopRecord.Utilities.IDAtLocation(index));
                }
            }
        }

        /// <summary>
        /// Sets the ADS top record.
        /// </summary>
        /// <returns></returns>
        private Acs.AcsTopRecord AdsTopRecord()
        {
            if (this.ActiveDocument == null)
            {
                return null;
            }

            // The cached record is rebuilt whenever the active document's data share has changed,
            // so results never come from the previous document.
            if(_acsTop == null || _acsTop != this.ActiveDocument.AspenDataShare)
            {
                InitAcsTop();
            }

            if (_acsTop == null)
            {
                return null;
            }

            if (_acsTopRecord == null)
            {
                _acsTopRecord = new Acs.AcsTopRecord(_acsTop);
            }

            return _acsTopRecord;
        }

        /// <summary>
        /// Reads the ads.
        /// </summary>
        private void ReadAspenDataShare()
        {
            Acs.AcsTopRecord acsTopRecord = this.AdsTopRecord();
            if ((acsTopRecord == null) || (acsTopRecord.Record == null))
            {
                return;
            }

            Acs.AcsFlowsheet EEFlowsheet = acsTopRecord.Flowsheet;
            if ((EEFlowsheet == null) || (EEFlowsheet.Record == null))
            {
                return;
            }

            this.CostUnits = acsTopRecord.EEProjectCurrency;
            this.WeightUnits = acsTopRecord.EEWeightUnits;

            this.GetBlocks(EEFlowsheet, "");
        }

        /// <summary>
        /// Reads blocks from economics project database.
        /// </summary>
        /// <param name="rec">Current block record</param>
        /// <param name="parent">Name of parent block</param>
        private void GetBlocks(Acs.AcsBaseRecord rec, string parent)
        {                  
            Acs.AcsFlowsheet ACS_Flowsheet;
            Acs.AcsBlock ACS_Block;

            ACS_Flowsheet = rec as Acs.AcsFlowsheet;
            if (ACS_Flowsheet == null || ACS_Flowsheet.Blocks == null)
            {
                return;
            }

            for (int nIndex = 0; nIndex < ACS_Flowsheet.Blocks.Length; ++nIndex)
            {
                //create ACS_Block
                ACS_Block = ACS_Flowsheet.Blocks.ValueAtLocation(nIndex);
                if (ACS_Block == null || ACS_Block.SubFlowsheets == null)
                {
                    continue;
                }

                // Non-column blocks that have a simulation subflowsheet are walked recursively,
                // with the parent ID used as a name prefix. Columns are reported as single units,
                // and their inner utilities are summed in AddColumnFsUtilityData.
                if (ACS_Block.SubFlowsheets.FindID("Simulation") != -1 && string.Compare(ACS_Block.ObjectType(), "Column") != 0)
                {
                    Acs.AcsFlowsheet ACS_Simulation_Flowsheet = ACS_Block.SubFlowsheets.ValueAt("Simulation");
                    if (ACS_Simulation_Flowsheet == null || ACS_Simulation_Flowsheet.Record == null)
                    {
                        continue;
                    }

                    this.GetBlocks(ACS_Simulation_Flowsheet, ACS_Block.ID);
                }
                else
                {
                    switch (this._category)
                    {
                        case RequestDataCategory._costdata:
                            EquipmentCostItem item = this.GetBlockCostData(ACS_Block, parent);
                            if (item == null)
                            {
                                continue;
                            }

                            this._costdataitems.Add(item);
                            break;
                        case RequestDataCategory._utilitydata:
                            EquipmentUtilCostData utilItem = this.GetBlockUtilData(ACS_Block, parent);
                            if (utilItem != null)
                            {
                                this._utildataitems.Add(utilItem);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Get the cost from nodes.
        /// </summary>
        /// <param name="rec">Current block record</param>
        /// <param name="parent">Name of parent block</param>
        /// <returns>EquipmentCostItem</returns>
        private EquipmentCostItem GetBlockCostData(Acs.AcsBaseRecord rec, string parent)
        {
            Acs.AcsUoBlock Uo = new Acs.AcsUoBlock(rec.Record);
            if (Uo == null || Uo.Record == null)
            {
                return null;
            }

            EquipmentCostItem backingItem = new EquipmentCostItem();

            string sName = Uo.ID;
            if (!string.IsNullOrEmpty(parent))
            {
                sName = parent + "." + Uo.ID;
            }

            backingItem.Unit = sName;

            backingItem.EquipmentCost = Uo.EquipmentCost.ToString();
            backingItem.InstalledCost = Uo.InstalledCost.ToString();

            backingItem.InstallWeight = Uo.InstalledWeight.ToString();
            backingItem.Weight = Uo.Weight.ToString();

            backingItem.OperatingCost = Uo.UtilityCost.ToString();

            backingItem.CostUnits = this.CostUnits;
            backingItem.WeightUnits = this.WeightUnits;

            return backingItem;
        }

        /// <summary>
        /// Get the utility for each node.
        /// </summary>
        /// <param name="rec">Current block record</param>
        /// <param name="parent">Name of parent block</param>
        /// /// <returns>EquipmentUtilCostData</returns>
        private EquipmentUtilCostData GetBlockUtilData(Acs.AcsBaseRecord rec, string parent)
        {
            Acs.AcsUoBlock Uo = new Acs.AcsUoBlock(rec.Record);
            if (Uo == null || Uo.Record == null)
            {
                return null;
            }

            if (_utillist == null)
            {
                return null;
            }

            Acs.ValueArray<string, double> arr = Uo.Utilitydata;

            if (string.Compare(Uo.ObjectType(), "Column") == 0)
            {
                AddColumnFsUtilityData(Uo, ref arr);
            }

            if (arr == null || arr.Length <= 0 || this._utillist.Count <= 0)
            {
                return null;
            }

            EquipmentUtilCostData backingItem = new EquipmentUtilCostData();

            string sName = Uo.ID;
            if (!string.IsNullOrEmpty(parent))
            {
                sName = parent + "." + Uo.ID;
            }

            UtilityDataProperty uniDataItem = new UtilityDataProperty("Unit", sName);
            backingItem.UtilityDataList.Add(uniDataItem);

            // Each row lists every project utility in the same order, with an empty value where
            // the unit does not use it, so the columns line up across units.
            foreach (string utilName in this._utillist)
            {
                UtilityDataProperty item = new UtilityDataProperty(utilName, "");
                item.Units = this.CostUnits + "/HR";

                if (arr.FindID(utilName) != -1)
                {
                    item.Value = arr.ValueAt(utilName);
                }

                backingItem.UtilityDataList.Add(item);
            }

            return backingItem;
        }

        private void AddColumnFsUtilityData(Acs.AcsUoBlock parent, ref Acs.ValueArray<string, double> arr)
        {
            if (arr == null)
            {
                return;
            }

            {
                // Every entry is removed at index 0, which empties the array the column already
                // had. The column's utility data is then rebuilt only from its simulation
                // subflowsheet.
                int length = arr.Length;
                for (int index = 0; index < length; ++index)
                {
                    arr.RemoveAtLocation(0);
                }
            }

            if (parent == null || parent.SubFlowsheets == null)
            {
                return;
            }

            Acs.AcsFlowsheet EEFlowsheet = parent.SubFlowsheets.ValueAt("Simulation");
            if (EEFlowsheet == null || EEFlowsheet.Blocks == null)
            {
                return;
            }

            {
                int length = EEFlowsheet.Blocks.Length;

                for (int i = 0; i < length; i++)
                {
                    Acs.AcsUoBlock currBlock = new Acs.AcsUoBlock(EEFlowsheet.Blocks.ValueAtLocation(i).Record);
                    for (int j = 0; j < currBlock.Utilitydata.Length; j++)
                    {
                        string id = currBlock.Utilitydata.IDAtLocation(j).ToString();
                        double value = currBlock.Utilitydata.ValueAtLocation(j);

                        // Utilities with the same ID across the column's inner blocks are added
                        // together. For example, two blocks using Steam at 2.5 and 1.5 give Steam
                        // 4.0.
                        if (arr.FindID(id) == -1)
                        {
                            arr.Append(id, value);
                        }
                        else
                        {
                            double bv = (double)arr.ValueAt(id);
                            bv += value;
                            arr.SetValueAt(id, bv);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the economics capital values.
        /// </summary>
        /// <param name="capitalCostValue">The capital cost value.</param>
        /// <param name="capitalCostUnits">The capital cost units.</param>
        /// <param name="utilityCostValue">The utility cost value.</param>
        /// <param name="utilityCostUnits">The utility cost units.</param>
        public void OnDashboardGetCapitalAndUtilityValues(out double capitalCostValue,
                                                          out string capitalCostUnits,
                                                          out double utilityCostValue,
                                                          out string utilityCostUnits,
                                                          out double equipmentCost,
                                                          out double totalDirectCost)
        {
            // These defaults are returned when the case object or any single value cannot be read.
            // Each output is filled on its own.
            capitalCostValue = 0.0;
            utilityCostValue = 0.0;
            capitalCostUnits = "USD";
            utilityCostUnits = "USD/Year";
            equipmentCost = 0;
            totalDirectCost = 0;

            AspenCxs.CxsCase iCaseIf = _container.Resolve<AspenCxs.CxsCase>();
            if(iCaseIf == null)
            {
                return;
            }

            object valObj = iCaseIf.BatchGet("Top.appModel.Sizing and Costing.ExecutiveSummary.INVESTMENT:.Total Project Capital Cost", "value");
            object kvObj = iCaseIf.BatchGet("Top.appModel.Sizing and Costing.ExecutiveSummary.INVESTMENT:.Total Project Capital Cost", "uom");
            object utilObj = iCaseIf.BatchGet("Top.appModel.Sizing and Costing.ExecutiveSummary.INVESTMENT:.Total Utilities Cost", "value");
            object utilkObj = iCaseIf.BatchGet("Top.appModel.Sizing and Costing.ExecutiveSummary.INVESTMENT:.Total Utilities Cost", "uom");
            object csObj = iCaseIf.BatchGet("Top.appModel.Sizing and Costing.CapitalCostSummation", "value");
            object ddsObj = iCaseIf.BatchGet("Top.appModel.Sizing and Costing.DirectCostSummation", "value");

            double? v = AspenCxs.CxsConverter.ValueToDouble(valObj);
            if (v != null)
            {
                capitalCostValue = (double)v;
            }

            string s = kvObj as string;
            if (!string.IsNullOrEmpty(s))
            {
                capitalCostUnits = s;
            }

            v = AspenCxs.CxsConverter.ValueToDouble(utilObj);
            if (v != null)
            {
                utilityCostValue = (double)v;
            }

            s = utilkObj as string;
            if (!string.IsNullOrEmpty(s))
            {
                utilityCostUnits = s;
            }

            v = AspenCxs.CxsConverter.ValueToDouble(csObj);
            if (v != null)
            {
                equipmentCost = (double)v;
            }

            v = AspenCxs.CxsConverter.ValueToDouble(ddsObj);
            if (v != null)
            {
                totalDirectCost = (double)v;
            }
        }

        /// <summary>
        /// Gets the operating data.
        /// </summary>
        public IEnumerable<UtilityDataProperty> OnDashboardGetOpCostData()
        {
             Acs.AcsTopRecord acsTopRecord = this.AdsTopRecord();

            if (acsTopRecord == null || acsTopRecord.Record == null || acsTopRecord.Utilities == null)
            {
                return null;
            }

            List<UtilityDataProperty> retList = new List<UtilityDataProperty>() { };
            int length = acsTopRecord.Utilities.Length;

            for (int index = 0; index < length; ++index)
            {
                string id = acsTopRecord.Utilities.IDAtLocation(index);

                // The value is formatted with the current culture, so the text is meant for
                // display and not for parsing back.
                string val = acsTopRecord.Utilities.ValueAtLocation(index).ToString("N", CultureInfo.CurrentCulture);
                UtilityDataProperty backingContent = new UtilityDataProperty(id, val );
                backingContent.Units = acsTopRecord.EEProjectCurrency + "/HR";   

                retList.Add(backingContent);
            }

            return retList;
        }

        /// <summary>
        /// Use when check not need economic calculation.
        /// </summary>
        public bool OnDashboardHasEvaluationErrors()
        {
            bool hasError = false;

            BelneLia.Adb.Acs.AcsTopRecord _acsTopRecord = this.AdsTopRecord();
 
            if (_acsTopRecord == null)
                return hasError;
            if (_acsTopRecord.Record == null)
                return hasError;
            // A missing error count is treated as zero, meaning no errors.
            if (_acsTopRecord.EENumberofEvaluationErrors.GetValueOrDefault(0) > 0)
            {
                hasError = true;
            }
            return hasError;
        }

        public event EventHandler<RunningEventArgs> RefreshDashboardEvent;
         

        /// <summary>
        /// Stop Economic Analysis On Mid Run.
        /// </summary>
        public void StopEconomicAnalysisOnMidRun()
        {
            if(_shellWindow != null && _shellWindow.IAppSsn != null)
            {
                this._shellWindow.IAppSsn.SendMsgToSession("EE_AbortRun");
            }
        }

        /// <summary>
        /// Interoperability with RensaVex Process Summary Grid
        /// </summary>
        /// <param name="arrayofUnitOpIds"></param>
        /// <param name="arrayofAllBlockIds"></param>
        public void InvokeICariusMap(string[] arrayofUnitOpIds, string[] arrayofAllBlockIds)
        {
            BelneLia.RensaVex.Infrastructure.IHysysViewableCreator viewableCreator = this._container.Resolve<BelneLia.RensaVex.Infrastructure.IHysysViewableCreator>();
            BelneLia.RensaVex.Infrastructure.IHysysViewable rootViewable = viewableCreator.GetRootViewable();
            BelneLia.RensaVex.Infrastructure.IHysysViewable docViewable = rootViewable.GetAttachedObject("Document.0", false);

            RensaVexUnmanagedWrapper.SummaryGridHelper.MapSelection(docViewable.ViewableHandle(), arrayofUnitOpIds);
        }

        /// <summary>
        /// Interoperability with RensaVex Process Summary Grid
        /// </summary>
        /// <param name="arrayofUnitOpIds"></param>
        /// <param name="arrayofAllBlockIds"></param>
        public void InvokeICariusUnMap(string[] arrayofUnitOpIds, string[] arrayofAllBlockIds)
        {
            BelneLia.RensaVex.Infrastructure.IHysysViewableCreator viewableCreator = this._container.Resolve<BelneLia.RensaVex.Infrastructure.IHysysViewableCreator>();
            BelneLia.RensaVex.Infrastructure.IHysysViewable rootViewable = viewableCreator.GetRootViewable();
            BelneLia.RensaVex.Infrastructure.IHysysViewable docViewable = rootViewable.GetAttachedObject("Document.0", false);

            RensaVexUnmanagedWrapper.SummaryGridHelper.UnmapSelection(docViewable.ViewableHandle(), arrayofUnitOpIds);
        }

        /// <summary>
        /// Synchronizes the application and dashboard.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public void SynchronizeApplicationAndDashboard(SynchronizeApplicationAndDashboardEventArgs args)
        {
            if (this.SynchronizeApplicationAndDashboardEvent != null)
            {
                this.SynchronizeApplicationAndDashboardEvent(
                    this,
                    new SynchronizeApplicationAndDashboardEventArgs()
                            {
                                IsActivateEconomicsChecked = args.IsActivateEconomicsChecked, 
                                IsAutoEvaluateEconomicsChecked = args.IsAutoEvaluateEconomicsChecked
                            });
            }
        }

        /// <summary>
        /// Handles the ActiveDocumentChangedEvent event.
        /// </summary>
        /// <param name="obj">The <see cref="ActiveDocumentChangedEventArgs"/> instance containing the event data.</param>
        private void OnActiveDocumentChangedEvent(ActiveDocumentChangedEventArgs obj)
        {
            if (this.ActiveDocumentChangedEvent != null)
            {
                this.ActiveDocumentChangedEvent(this, obj);
            }
        }

        /// <summary>
        /// Dashboard UI state change after Economis model change.
        /// </summary>
        /// <param name="dashboardState">Dashboard state.</param>
        public void SetDashboardStateWithoutAction(DashboardState dashboardState)
        {
            if (this.ChangeDashboardStateEvent != null)
            {
                this.ChangeDashboardStateEvent(
                    this,
                    new DashboardStateEventArgs { DashboardState = dashboardState });
            }
        }

        /// <summary>
        /// Resets the dashboard.
        /// </summary>
        public void ResetDashboard()
        {
            if (this.ResetDashboardEvent != null)
            {
                this.ResetDashboardEvent(this, new EventArgs());
            }                    
        }

        /// <summary>
        /// Resets the dashboard but leave dashboard on.
        /// </summary>
        public void ResetDashboardButLeaveDashboardOn()
        {
            if (this.ResetDashboardButLeaveDashboardOnEvent != null)
            {
                this.ResetDashboardButLeaveDashboardOnEvent(this, new EventArgs());
            }                    
        }

        /// <summary>
        /// Raises the document close event.
        /// </summary>
        public void RaiseDocumentCloseEvent()
        {
            if (this.DocumentCloseEvent != null)
            {
                this.DocumentCloseEvent(this, new EventArgs());
            }            
        }

        /// <summary>
        /// Arrives at defaults the rate for the units for PDET KPIs.
        /// </summary>
        /// <returns>The UnitForKPIs</returns>
        public UnitForKPIs GetDefaultUnitForKPIs()
        {
            // Return default unit.
            return new UnitForKPIs();
        }

        /// <summary>
        /// Runs the partial flowsheet cost.
        /// </summary>
        /// <param name="selectedUnitOps">The selected UnitOps.</param>
        /// <returns></returns>
        public bool RunPartialFlowsheetCost(string selectedUnitOps)
        {            
            IsPartialFlowsheetCosting = true;
            IsPartialFlowsheetCostingCompleted = false;
            _partialProcessCostCanceled = false;

            List<string> dataItemList = GetDataItemList(selectedUnitOps);
            _arrayOfPartialFlowsheetBlocksToCost = dataItemList.ToArray();

            // AreAllBlocksEvaluated reads _arrayOfPartialFlowsheetBlocksToCost, so the array must
            // be filled first.
            bSkipCalculation = AreAllBlocksEvaluated();
            
            // Results are reused only when every selected block is already evaluated and economics
            // is active. Otherwise the progress dialog runs the full workflow from its Loaded
            // handler.
            if (bSkipCalculation && this._shellWindow.IsEconomicsAnalysisActivatedNew)
            {
                UpdatePartialCostSummaryGrid();
                return true;
            }

            _partialProcessCostInProcessDialog = new PartialProcessCostInProcessDialog(_container);
            _partialProcessCostInProcessDialog.Loaded += _partialProcessCostInProcess_Loaded;
            _partialProcessCostInProcessDialog.Owner = _shellWindow;
            _partialProcessCostInProcessDialog.CancelOccured += _partialProcessCostInProcess_CancelOccured;
            _partialProcessCostInProcessDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // The dialog is modal, so the Loaded handler queues its work at SystemIdle and that
            // work runs inside this modal loop.
            _partialProcessCostInProcessDialog.ShowDialog();
            return true;
        }


        /// <summary>
        /// Updates the PartialCost summary grid.
        /// </summary>
        /// <returns></returns>
        public bool UpdatePartialCostSummaryGrid()
        {
            string costStatus = this._IAppSsn.GetSpecTextValueFromSession("Document.0:CostingSysStatus.300");
            int currStatus = (int)this._IAppSsn.GetSpecValueFromSession("Document.0:CostingSysStatus.300");
            // This is the second half of the load-then-evaluate sequence started in the Loaded
            // handler. The flag is cleared before evaluation begins, so a later status-3
            // notification shows the grid instead of evaluating again.
            if (bIsCostDataLoading && currStatus == 3)
            {
                bIsCostDataLoading = false;
                MapSizeEvaluateUnitOpSilently(_arrayOfPartialFlowsheetBlocksToCost);
            }
            else if (bSkipCalculation || currStatus == 3 || currStatus == 9 || currStatus == 12)
            {
                if (!_partialProcessCostCanceled)
                {
                    if (_partialProcessCostInProcessDialog != null)
                    {
                        PartialProcessCostInProcessDialog dialog = _partialProcessCostInProcessDialog;
                        dialog.Dispatcher.Invoke(new Action(() =>
                        {
                            if (dialog.IsVisible == true)
                            {
                                dialog.Close();
                            }
                        }));
                        
                    }

                    // This method can be reached from a non-UI thread, so the window work is moved
                    // onto the shell window's dispatcher.
                    if (this._shellWindow.Dispatcher != Dispatcher.CurrentDispatcher)
                    {
                        this._shellWindow.Dispatcher.Invoke(PartialFlowsCostShowSummaryGrid);
                    }
                    else
                    {
                        PartialFlowsCostShowSummaryGrid();
                    }
                }                                  
            }
            return true;
        }

        /// <summary>
        /// Shows the summary grid for partial flowsheet costing
        /// </summary>
        private void PartialFlowsCostShowSummaryGrid()
        {
            GetADSCostInfoforSelectedUnitOps();
            if (_equipCostWindow != null && _equipCostWindow.IsVisible)
            {
                if (this._shellWindow.Dispatcher != Dispatcher.CurrentDispatcher)
                {
                    this._shellWindow.Dispatcher.Invoke(
                        new Action(
                            () =>
                            {
                                // The flag is raised only around a close done by the program.
                                // CostWindowOnClosed then keeps partial costing on and skips the
                                // summary-grid refresh. It must be cleared right after, so a later
                                // close by the user is treated as a user close.
                                _isEquipCostWindowClosedNotByUser = true;
                                _equipCostWindow.Close();
                                _isEquipCostWindowClosedNotByUser = false;
                            }));
                }
                else
                {
                    _isEquipCostWindowClosedNotByUser = true;
                    _equipCostWindow.Close();
                    _isEquipCostWindowClosedNotByUser = false;
                }
            }

            // Create new window (at _equipCostWindow == null), because this "OnClosed" events do not shell summary status.
            if (_equipCostWindow == null)
            {                
                _equipCostWindow = new EquipmentCostWindow(true, this._container, this._arrayOfPartialFlowsheetBlocksToCost);
                _equipCostWindow.Closed += CostWindowOnClosed;

                if (_equipCostWindowInfo != null)
                {
                    _equipCostWindow.Left = _equipCostWindowInfo.X;
                    _equipCostWindow.Top = _equipCostWindowInfo.Y;
                    _equipCostWindow.WindowState = _equipCostWindowInfo.WindowState;
                    _equipCostWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                }
            }

            // The data source is set on every call, so a window that is already visible also shows
            // the freshly gathered items.
            _equipCostWindow.InitializeDataSource(this._pCostDataItems);                           


            if (!_equipCostWindow.IsVisible)
            {                
                if (this._shellWindow != null)
                {
                    _equipCostWindow.Owner = this._shellWindow;
                }

                // Both flags are set before the modal ShowDialog below, because ShowDialog does
                // not return until the window closes.
                IsPartialFlowsheetCostingCompleted = true;
                IsPartialFlowsheetCostingCompletedOnce = true;

                this._shellWindow.UpdateCostingStatusNew();

                // Code _equipCostWindow.ShowDialog(), not just _equipCostWindow.Show()!!!
                // In this case endless blocking will be performed, caused by following events sequence:
                //    1. Modal window is prepared and opened (_equipCostWindow.ShowDialog())
                //    2. Event EventHandler<ActiveDocumentChangedEventArgs> ActiveDocumentChangedEvent in EconomicAnalysisAgent is handled
                //    3. Dashboard is deactivated (this.SetDashboardStateWithoutAction(DashboardState.EconomicsDashboardNotExpanded))
                //    4. Event DashboardRequestDeactivateEvent is handled
                //    5. Event need to close Dashboard is approved (var eventArgs in this.ActivationDashboard_DashboardRequestDeactivateEvent(object sender, CancelEventArgs eventArgs))
                //    6. Stop Dashboard (this.StopDashboard())
                //    7. Deactivate dashboard is final (this.CloseActivationDashboardDialog())
                //    8. Dialog window is closed (this._activationDashboardDialog.Close())
                //    9. Event RemoveDoModalObjectEvent is handled
                //    10. Stop modal cycle (modalScreen.StopDoModal()) - block all remaining and subsequent executions!

                if (this._shellWindow.Dispatcher != Dispatcher.CurrentDispatcher)
                {
                    this._shellWindow.Dispatcher.Invoke(new Action(() => _equipCostWindow.ShowDialog()));
                }
                else
                {
                    _equipCostWindow.ShowDialog();
                }
            }
            else
            {
                // When the window is already open, only a layout pass is requested. No second
                // modal loop is started.
                if (this._shellWindow.Dispatcher != Dispatcher.CurrentDispatcher)
                {
                    this._shellWindow.Dispatcher.Invoke(new Action(() => _equipCostWindow.InvalidateMeasure()));
                }
                else
                {
                    _equipCostWindow.InvalidateMeasure();
                }
            }
        }

        /// <summary>
        /// Costs the window on closed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void CostWindowOnClosed(object sender, EventArgs e)
        {
            if (_equipCostWindowInfo == null)
            {
                _equipCostWindowInfo = new WindowInfo();
            }

            _equipCostWindowInfo.Width = _equipCostWindow.Width;
            _equipCostWindowInfo.Height = _equipCostWindow.Height;
            _equipCostWindowInfo.X = _equipCostWindow.Left;
            _equipCostWindowInfo.Y = _equipCostWindow.Top;
            _equipCostWindowInfo.WindowState = _equipCostWindow.WindowState;
            _equipCostWindow = null;            

            // Only a close by the user ends partial costing and refreshes the summary grid. A
            // close done by the program keeps the state because the window is about to be
            // reopened.
            if (!_isEquipCostWindowClosedNotByUser)
            {
                IsPartialFlowsheetCosting = false;
                this._shellWindow.UpdateCostingStatusNew();
                // Update a summary grid (view latest information)
                ScreenContentControl screen = this._shellWindow.FindNamedPaneScreen(ScreenFactoryKeys.ICSGFactory);
                if (screen != null)
                {
                    // The cast assumes the named pane is an EquipmentDataSummaryGridScreen. Any
                    // other screen type gives null at the Publish call.
                    var s = screen as EquipmentDataSummaryGridScreen;
                    s.EventAggregator.GetEvent<UpdateUIEvent>().Publish(new UpdateUIEventArgs
                    {
                        Hint = "ICSG"
                    });
                }
                return;
            }
        }

        /// <summary>
        /// Gets the AD s cost infofor selected unit ops.
        /// </summary>
        private void GetADSCostInfoforSelectedUnitOps()
        {
            if(_arrayOfPartialFlowsheetBlocksToCost == null)
            {
                return;
            }

            HysysApplication app = (this._shellApp as CommonShellApplication) as HysysApplication;
            
            // The data share handles are refreshed from the current active document, so the cost
            // data cannot come from a document that has since been replaced.
            this._acsTop = app.ActiveDocument.AspenDataShare;
            this._acsTopRecord = new Acs.AcsTopRecord(this._acsTop);

            Acs.AcsFlowsheet EEFlowsheet = this._acsTopRecord.Flowsheet;

            _pCostDataItems.Clear();
            _pCostUnits = this._acsTopRecord.EEProjectCurrency;
            _pWeightUnits = this._acsTopRecord.EEWeightUnits;
            _pUtilityCostUnits = this._acsTopRecord.EEUtilityCostUnit;

            foreach (string sOp in _arrayOfPartialFlowsheetBlocksToCost)
            {
                string sPath = GetUnitOpPath(sOp);

                Acs.AcsBlock ACS_Block = null;
                try
                {
                    ACS_Block = EEFlowsheet.SimulationBlockFromPath(sPath);
                }
                catch (Exception ex)
                {
                    // the Io does not have a Subflowsheet
                }
               
                if (ACS_Block != null)
                {
                    LoopEconomicSubObjects(ACS_Block, sOp);
                }
            }
        }

        private void LoopEconomicSubObjects(Acs.AcsBlock acsBlock, string sOp)
        {
            EquipmentCostItem itemOp = this.GetUnitOpCostData(acsBlock, sOp);
            if(itemOp == null)
            {
                return;
            }
            
            // The "-" placeholder set by GetUnitOpCostData is cleared, so a single equipment tag
            // can fill the field.
            itemOp.Equipment = null;
            _pCostDataItems.Add(itemOp);

            if (acsBlock.SubFlowsheets == null)
            {
                return;
            }

            Acs.AcsFlowsheet EE_Economic_Flowsheet = null;
            try
            {
                EE_Economic_Flowsheet = acsBlock.SubFlowsheets.ValueAt("Economics");
            }
            catch (Exception ex)
            {
            }

            if (EE_Economic_Flowsheet == null || EE_Economic_Flowsheet.Record == null)
            {
                return;
            }

            int length = EE_Economic_Flowsheet.Blocks.Length;

            // With a single economics block, its tag and errors are merged into the unit row. With
            // several blocks, each one gets its own row linked through ParentUnitOp.
            if (length == 1)
            {
                Acs.AcsBlock Acs_EEBlock = null;
                try
                {
                    Acs_EEBlock = EE_Economic_Flowsheet.Blocks.ValueAtLocation(0);
                }
                catch (Exception ex)
                {
                }

                if (Acs_EEBlock == null)
                {
                    return;
                }

                Acs.AcsProjectEquipment Acs_PUnit = new Acs.AcsProjectEquipment(Acs_EEBlock.Record);

                if(!string.IsNullOrEmpty(Acs_PUnit.UserTag))
                {
                    if (itemOp.Equipment == null)
                    {
                        itemOp.Equipment = Acs_PUnit.UserTag;
                    }
                    else
                    {
                        itemOp.Equipment = itemOp.Equipment + "\n" + Acs_PUnit.UserTag;
                    }

                    itemOp.SizingError = Acs_PUnit.SizingErrors;
                    itemOp.EvaluationError = Acs_PUnit.EvaluationErrors;
                }
            }
            else if (length > 1)
            {
                for (int i = 0; i < length; i++)
                {
                    Acs.AcsBlock Acs_EEBlock = null;
                    try
                    {
                        Acs_EEBlock = EE_Economic_Flowsheet.Blocks.ValueAtLocation(i);
                    }
                    catch (Exception ex)
                    {
                    }

                    if (Acs_EEBlock != null)
                    {
                        Acs.AcsProjectEquipment Acs_PUnit = new Acs.AcsProjectEquipment(Acs_EEBlock.Record);

                        EquipmentCostItem itemPU = new EquipmentCostItem();
                        itemPU.Equipment = null;
                        if (!string.IsNullOrEmpty(Acs_PUnit.UserTag))
                        {
                            if (itemPU.Equipment == null)
                            {
                                itemPU.Equipment = Acs_PUnit.UserTag;
                            }
                            else
                            {
                                itemPU.Equipment = itemPU.Equipment + "\n" + Acs_PUnit.UserTag;
                            }
                        }

                        itemPU.ParentUnitOp = sOp;
                        itemPU.EquipmentCost = Acs_PUnit.EquipmentCost.GetValueOrDefault(0).ToString("N", CultureInfo.CurrentCulture);
                        itemPU.InstalledCost = Acs_PUnit.InstalledCost.GetValueOrDefault(0).ToString("N", CultureInfo.CurrentCulture);
                        itemPU.InstallWeight = Acs_PUnit.InstalledWeight.GetValueOrDefault(0).ToString("N", CultureInfo.CurrentCulture);
                        itemPU.Weight = Acs_PUnit.Weight.GetValueOrDefault(0).ToString("N", CultureInfo.CurrentCulture);
                        itemPU.OperatingCost = Acs_PUnit.UtilityCost.GetValueOrDefault(0).ToString("N", CultureInfo.CurrentCulture);
                        itemPU.CostUnits = _pCostUnits;
                        itemPU.WeightUnits = _pWeightUnits;
                        itemPU.UtilityCostUnits = _pUtilityCostUnits;

                        itemPU.SizingError = Acs_PUnit.SizingErrors;
                        itemPU.EvaluationError = Acs_PUnit.EvaluationErrors;

                        _pCostDataItems.Add(itemPU);
                    }
                }
            }
        }

        private string GetUnitOpPath(string sFullName)
        {
            // Names come in innermost-first with "_@" separators and are turned into a dotted
            // outer-to-inner path. For example, "A_@B_@C" becomes "C.B.A". A name with no
            // separator stays as it is.
            string[] strArr = sFullName.Split(new string[] {"_@"}, StringSplitOptions.None);
            string sPath = strArr.Length >= 1 ? strArr[strArr.Length - 1] : "";
            for (int i = strArr.Length - 2; i >= 0; i--)
            {
                sPath += "." + strArr[i];
            }
            return sPath;
        }

        private EquipmentCostItem GetUnitOpCostData(Acs.AcsBaseRecord rec, string sFullName)
        {
            Acs.AcsUoBlock acsUO = new Acs.AcsUoBlock(rec.Record);
            if (acsUO == null || acsUO.Record == null)
            {
                return null;
            }

            EquipmentCostItem backingItem = new EquipmentCostItem();

            backingItem.Unit = sFullName;
            backingItem.Equipment = "-";
            backingItem.EquipmentCost = acsUO.EquipmentCost.GetValueOrDefault(0).ToString("N", CultureInfo.CurrentCulture);
            backingItem.InstalledCost = acsUO.InstalledCost.GetValueOrDefault(0).ToString("N", CultureInfo.CurrentCulture);

            backingItem.InstallWeight = acsUO.InstalledWeight.GetValueOrDefault(0).ToString("N", CultureInfo.CurrentCulture);
            backingItem.Weight = acsUO.Weight.GetValueOrDefault(0).ToString("N", CultureInfo.CurrentCulture);

            backingItem.OperatingCost = acsUO.UtilityCost.GetValueOrDefault(0).ToString("N", CultureInfo.CurrentCulture);

            backingItem.CostUnits = _pCostUnits;
            backingItem.WeightUnits = _pWeightUnits;
            backingItem.UtilityCostUnits = _pUtilityCostUnits;

            return backingItem;
        }

        /// <summary>
        /// Distills the strings on "</Item>", joins them into a list of string
        /// </summary>
        /// <param name="dataItemString">
        /// The string containing the information about unit operation. 
        /// It includes a list of strings and each of them is separated with dilliter "</Item>"
        /// </param>
        /// <returns>
        /// a list of string and each of them presents one item which is included in dataItemString.
        /// </returns>
        private List<string> GetDataItemList(string dataItemString)
        {
            // The input is expected to look like "<Item>a</Item><Item>b</Item>". Splitting on the
            // joint gives "<Item>a" and "b</Item>", and the leftover tags are then stripped from
            // the first and last entries. An empty string gives an empty list.
            List<string> list =
                new List<string>(
                    dataItemString.Split(new[] { "</Item><Item>" }, StringSplitOptions.RemoveEmptyEntries));
            if (list.Count > 0)
            {
                list[0] = list[0].Replace("<Item>", string.Empty);
                list[list.Count - 1] = list[list.Count - 1].Replace(
                    "</Item>",
                    string.Empty);
            }

            return list;
        }

        /// <summary>
        /// Handles the Loaded event of the FrameworkElement control for _partialProcessCostInProcess.
        /// Do workflow for partial flowsheet costing
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void _partialProcessCostInProcess_Loaded(object sender, RoutedEventArgs e)
        {            
            // Run evaluate all command on this.ShellApplication.ActiveWindow but delay the command so that
            // the process dialog can be closed in singleton EconomicAnalysisAgent (the same instance as current).
            // In that case, the instane of EconomicAnalysisAgent with which the summary grid is being opened
            // should be consistent with current instance. The only way to achive it is coding at
            // '_partialProcessCostInProcess_Loaded' or 'UpdatePartialCostSummaryGrid'. I chose to code at
            // '_partialProcessCostInProcess_Loaded' because we want to close _partialProcessCostInProcess as 
            // early as possible to avoid confusing user at the window. 

            this._shellWindow.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(() =>
            {
                // The costing-active flag is read from the session first, so economics is
                // activated only when it is off. If activation fails or is refused, the else
                // branch below cancels the partial run and clears both partial-costing flags.
                bool bIsCostingActive = Convert.ToBoolean(this._IAppSsn.GetSpecValueFromSession("Document.0:Boolean.200"));
                if (!bIsCostingActive)
                {
                    bIsCostingActive = _shellWindow.ActivateEconomicsNew(true);
                }

                _shellWindow.UpdateCostingStatusNew();

                if (bIsCostingActive)
                {
                    string costStatus = this._IAppSsn.GetSpecTextValueFromSession("Document.0:CostingSysStatus.300");
                    int currStatus = (int)this._IAppSsn.GetSpecValueFromSession("Document.0:CostingSysStatus.300");

                    // Process Operations have been Sized & Evaluated, Costing Static Data is Stale
                    // or Costing Static Data & All Process Operations have been Sized & Evaluated (Calculation is Completed)
                    // Send request for the process calculation
                    if (currStatus == 7 || currStatus == 10 || currStatus == 12 || currStatus == 13 || currStatus == 16)
                    {
                        bSkipCalculation = true;
                        UpdatePartialCostSummaryGrid();
                    }
                    // Specified Cost Target, Design Complete
                    // Static Data is Current, Process Itemslist Specified, The Composition, Volume, Number of trays and Diameter were changed.
                    // Design has completed, but the specified cost target was exceeded - Process Item Error
                    else if (currStatus < 3 || currStatus == 4 || currStatus == 6 || currStatus == 17)
                    {
                        // Static data has to be loaded before the units can be sized and
                        // evaluated. UpdatePartialCostSummaryGrid sees bIsCostDataLoading together
                        // with status 3 and starts the unit evaluation at that point.
                        bIsCostDataLoading = true;
                        this._IAppSsn.SendMsgToSession("EE_DoLoadData");
                    }
                    else
                    {
                        // For any other status the selected units are sized and evaluated
                        // directly, and the grid is refreshed later through
                        // UpdatePartialCostSummaryGrid.
                        MapSizeEvaluateUnitOpSilently(_arrayOfPartialFlowsheetBlocksToCost);
                    }
                }
                else
                {
                    if (_partialProcessCostInProcessDialog != null)
                    {
                        _partialProcessCostInProcessDialog.Close();
                    }
                    _partialProcessCostCanceled = true;
                    IsPartialFlowsheetCosting = false;
                    IsPartialFlowsheetCostingCompleted = false;
                }
            }));
        }

        /// <summary>
        /// Check if all the selected unit operations for partial process costing are evaluated.
        /// </summary>
        /// <returns></returns>
        private bool AreAllBlocksEvaluated()
        {
            // Check status
            int currStatus = (int)this._IAppSsn.GetSpecValueFromSession("Document.0:CostingSysStatus.300");
            // Status 17 always counts as not evaluated, so the full workflow runs.
            if (currStatus == 17)
            {
                return false;
            }

            // Check each block
            HysysApplication app = (this._shellApp as CommonShellApplication) as HysysApplication;
            this._acsTop = app.ActiveDocument.AspenDataShare;
            this._acsTopRecord = new Acs.AcsTopRecord(this._acsTop);
            Acs.AcsFlowsheet EEFlowsheet = this._acsTopRecord.Flowsheet;

            foreach (string sOp in _arrayOfPartialFlowsheetBlocksToCost)
            {
                string sPath = GetUnitOpPath(sOp);

                Acs.AcsBlock ACS_Block = null;
                try
                {
                    ACS_Block = EEFlowsheet.SimulationBlockFromPath(sPath);
                }
                catch (Exception ex)
                {
                    // the Io does not have a Subflowsheet
                }

                // A selected unit that cannot be found in the data share does not block the skip.
                // Only found units that are not evaluated return false.
                if (ACS_Block != null)
                {
                    Acs.AcsUoBlock Uo = new Acs.AcsUoBlock(ACS_Block.Record);
                    if (Uo != null && Uo.Record != null)
                    {
                        bool isEEEvaluated = false;
                        // A missing evaluation value counts as not evaluated.
                        if(Uo.IsEEEvaluated.HasValue || Uo.IsEEEvaluated != null)
                        {
                            isEEEvaluated = Uo.IsEEEvaluated.Value;
                        }

                        if (isEEEvaluated == false)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private void MapSizeEvaluateUnitOpSilently(string[] unitOpIds)
        {
            try
            {
                if(unitOpIds == null || unitOpIds.Length == 0)
                {
                    return;
                }
                BelneLia.RensaVex.Infrastructure.IHysysViewableCreator viewableCreator =
                    this._container.Resolve<BelneLia.RensaVex.Infrastructure.IHysysViewableCreator>();
                BelneLia.RensaVex.Infrastructure.IHysysViewable rootViewable = viewableCreator.GetRootViewable();
                BelneLia.RensaVex.Infrastructure.IHysysViewable docViewable =
                    rootViewable.GetAttachedObject("Document.0", false);

                RensaVexUnmanagedWrapper.SummaryGridHelper.AutoEvaluateSelection(
                    docViewable.ViewableHandle(),
                    unitOpIds);
            }
            catch (Exception ex)
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Handles the Loaded event of the CancelOccured for _partialProcessCostInProcess.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void _partialProcessCostInProcess_CancelOccured(object sender, EventArgs e)
        {
            if (_partialProcessCostInProcessDialog != null)
            {
                _partialProcessCostInProcessDialog.Close();
            }
            _partialProcessCostCanceled = true;
            // On the first partial run, when economics was activated only for it, cancelling stops
            // the analysis through the dashboard item and clears the activation marker. Otherwise
            // only the partial-costing flags are reset.
            if (this._shellWindow.IsActivatedFromPartialFlowsheetCosting && !IsPartialFlowsheetCostingCompletedOnce)
            {               
                // It should be consistent with de-activation of the process costing button using the code:
                // 'if (this._shellWindow.EvaluateSimulationDataCommand.CanExecute(null)){this._shellWindow.RunEconomicEvaluationSilently();)'
                // by 'StopEconomicAnalysisOnMidRun(true);) in IEconomicDashboardItem. As we know the runing calculation and stop calculation
                // both happen on the current thread. The code 'if (this._shellWindow.EvaluateSimulationDataCommand.CanExecute(null)){this._shellWindow.RunEconomicEvaluationSilently();)'
                // makes the operation on the main thread if IEconomicDashboardItem is blocked. So the code 'StopEconomicAnalysisOnMidRun(true)'
                // should be done on the main thread to change the calculation status without any blocking to the thread. It is also used for 
                // obsevering the calculation status.
                this._container.Resolve<IEconomicDashboardItem>().StopAnalysisOnMidRun(true);
                this._shellWindow.IsActivatedFromPartialFlowsheetCosting = false;
            }
            else
            {
                IsPartialFlowsheetCosting = false;
                IsPartialFlowsheetCostingCompleted = false;

                this._shellWindow.UpdateCostingStatusNew();
            }
        }

        #region Events
        public event EventHandler<SynchronizeApplicationAndDashboardEventArgs> SynchronizeApplicationAndDashboardEvent;
        public event EventHandler ActiveDocumentChangedEvent;
        public event EventHandler<UpdateDashboardStatusTextEventArgs> UpdateDashboardStatusTextEvent;
        public event EventHandler<DashboardStateEventArgs> ChangeDashboardStateEvent;
        public event EventHandler ResetDashboardEvent;
        public event EventHandler ResetDashboardButLeaveDashboardOnEvent;

        /// <summary>
        /// Show help by Help Type
        /// </summary>
        /// <param name="eHelpType"></param>
        public void ShowHelp(HelpType eHelpType)
        {
            // For display HTML help text.
            int nContextId = 10062;

            HysysShellWindow shellWindow = (this._container.Resolve<IHysysApplication>() as HysysApplication).ActiveWindow as HysysShellWindow;
            if (shellWindow != null)
            {
                shellWindow.ShowHelpByIdDelayed(nContextId);
            }
        }

        public event EventHandler EconomicStartRunning;
        public void RaiseEconomicStartRunningEvent()
        {
            if(EconomicStartRunning != null)
            {
                EconomicStartRunning(this, new EventArgs());
            }
        }

        public event EventHandler EconomicStopRunning;
        public void RaiseEconomicStopRunningEvent()
        {
            if (EconomicStopRunning != null)
            {
                EconomicStopRunning(this, new EventArgs());
            }
        }

        public void ShowIsBusyMessage(string content)
        {
            HysysShell.HysysShellWindow parent = this._app.ActiveWindow as HysysShell.HysysShellWindow;
            MessageBox.Show(parent, content, SystemEnvironment.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private bool _isEconomicEvaluationBusy;
        public bool IsEconomicEvaluationBusy 
        {
            get
            {
                return _isEconomicEvaluationBusy;
            }
            set
            {
                _isEconomicEvaluationBusy = value;
            }
        }
        #endregion
    }
}
