// Stand-in for the column analysis hydraulic plots screen and the summary grid's costing-status event (BelneLia.ColumnAnalysis.UserInterfaces.Screens, BelneLia.RensaVex.SummaryGrid.Screens) that the engine task queue uses.
using System;
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite.Presentation.Events;

namespace BelneLia.ColumnAnalysis.UserInterfaces.Screens
{
    /// <summary>The screen of a column section's hydraulic plots.</summary>
    public partial class HydraulicPlotsScreen : ScreenContentControl
    {
    }
}

namespace BelneLia.RensaVex.SummaryGrid.Screens
{
    /// <summary>The costing status of the equipment changed; the summary grid refreshes its costs.</summary>
    public partial class CostingStatusUpdatedEvent : CompositePresentationEvent<EventArgs>
    {
    }
}
