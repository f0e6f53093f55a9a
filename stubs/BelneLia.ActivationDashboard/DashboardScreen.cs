// Stand-in for the dashboard contracts (BelneLia.ActivationDashboard.*) that the main window's part 2 calls: the agent and overlay members, the energy dashboard screen.
using BelneLia.Visualisation.CommonShell;

namespace BelneLia.ActivationDashboard.Infrastructure.Contracts
{
    public partial interface IEnergyAnalysisAgent
    {
        /// <summary>Whether closing the dashboard asks to save the analysis first.</summary>
        bool NeedSaveClose { get; set; }

        bool IsAutoRun();

        void TurnOnAutoRunMode();

        void UpdateDashboardStatus(UpdateDashboardStatusArgs args);
    }

    public partial interface IEconomicAnalysisAgent
    {
        void CloseDashboard();
    }

    public partial interface IEconomicsOverlay
    {
        bool IsOverlaysDisplayChecked { get; set; }

        void DisplayOverlays(bool bDisplay);
    }
}

namespace BelneLia.ActivationDashboard.EnergyAnalysis
{
    /// <summary>The dashboard screen: it shows the dashboard panel (the dashboards themselves are not part of this build).</summary>
    public partial class ActivationForm : ScreenContentControl
    {
        public ActivationForm()
        {
            Title = "Activation Dashboard";
            Content = new BelneLia.ActivationDashboard.Infrastructure.DashboardPanel();
        }
    }
}
