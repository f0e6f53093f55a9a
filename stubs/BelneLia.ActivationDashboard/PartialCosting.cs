// Stand-in for the economic-analysis agent's partial-flowsheet costing members (BelneLia.ActivationDashboard.Infrastructure.Contracts) that the engine task queue calls.
namespace BelneLia.ActivationDashboard.Infrastructure.Contracts
{
    public partial interface IEconomicAnalysisAgent
    {
        /// <summary>Costs the given unit operations only; false when the run could not start.</summary>
        bool RunPartialFlowsheetCost(string selectedUnitOps);

        /// <summary>Refreshes the summary grid with the partial costs so far.</summary>
        bool UpdatePartialCostSummaryGrid();
    }
}
