// Stand-in for the dashboard's economic-analysis contracts (BelneLia.ActivationDashboard.Infrastructure.Contracts): the agent and overlay the host implements, the cost items and the arguments of their events.
using System;
using System.Collections.Generic;

namespace BelneLia.ActivationDashboard.Infrastructure.Contracts
{
    /// <summary>The states of the economics dashboard.</summary>
    public enum DashboardState
    {
        NotStarted,
    }

    /// <summary>The help topics the economics dashboard asks for.</summary>
    public enum HelpType
    {
    }

    /// <summary>The host side of the economics dashboard.</summary>
    public partial interface IEconomicAnalysisAgent
    {
        bool IsPartialFlowsheetCosting { get; set; }

        bool IsPartialFlowsheetCostingCompleted { get; set; }

        bool IsStopEconomicAnalysisOnMidRun { get; set; }

        void RefreshDashboard(bool isRunning, string statusMessage, int statusCode);

        void ResetDashboard();

        void SetDashboardStateWithoutAction(DashboardState dashboardState);

        void SynchronizeApplicationAndDashboard(SynchronizeApplicationAndDashboardEventArgs args);
    }

    /// <summary>The host side of the economics overlay: which items it shows and how many.</summary>
    public partial interface IEconomicsOverlay
    {
        bool Initialize();

        int GetEENumOverlayItems();

        void SetEENumOverlayItems(int val);

        string GetEEOverlayCategory();

        void SetEEOverlayCategory(string s);
    }

    /// <summary>An item of the economics dashboard that runs an analysis.</summary>
    public partial interface IEconomicDashboardItem
    {
        void StopAnalysisOnMidRun(bool stop);
    }

    /// <summary>The costs and weights of one piece of equipment, as display strings.</summary>
    public partial class EquipmentCostItem
    {
        public string Unit { get; set; }

        public string Handle { get; set; }

        public string Equipment { get; set; }

        public string ParentUnitOp { get; set; }

        public string EquipmentCost { get; set; }

        public string InstalledCost { get; set; }

        public string InstallWeight { get; set; }

        public string Weight { get; set; }

        public string OperatingCost { get; set; }

        public string CostUnits { get; set; }

        public string WeightUnits { get; set; }

        public string UtilityCostUnits { get; set; }

        public string SizingError { get; set; }

        public string EvaluationError { get; set; }

        public int ColorFormat { get; set; }
    }

    /// <summary>One named utility value with its units.</summary>
    public partial class UtilityDataProperty
    {
        public UtilityDataProperty(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public object Value { get; set; }

        public string Units { get; set; }
    }

    /// <summary>The utility values of one piece of equipment.</summary>
    public partial class EquipmentUtilCostData
    {
        private readonly List<UtilityDataProperty> _utilityDataList = new List<UtilityDataProperty>();

        public List<UtilityDataProperty> UtilityDataList
        {
            get { return _utilityDataList; }
        }
    }

    /// <summary>The units in which the dashboard shows its key figures.</summary>
    public partial class UnitForKPIs
    {
    }

    /// <summary>Carries the running state and status of an evaluation.</summary>
    public partial class RunningEventArgs : EventArgs
    {
        public bool IsRunning { get; set; }

        public string StatusMessage { get; set; }

        public int StatusCode { get; set; }
    }

    /// <summary>Carries the application's economics check boxes.</summary>
    public partial class SynchronizeApplicationAndDashboardEventArgs : EventArgs
    {
        public bool IsActivateEconomicsChecked { get; set; }

        public bool IsAutoEvaluateEconomicsChecked { get; set; }
    }

    /// <summary>Carries the status text the dashboard shows.</summary>
    public partial class UpdateDashboardStatusTextEventArgs : EventArgs
    {
        public string StatusText { get; set; }
    }

    /// <summary>Carries the state the dashboard is to take.</summary>
    public partial class DashboardStateEventArgs : EventArgs
    {
        public DashboardState DashboardState { get; set; }
    }
}
