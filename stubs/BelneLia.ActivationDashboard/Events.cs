// Stand-in for the dashboard's Prism events (BelneLia.ActivationDashboard.Infrastructure.Events): published through the event aggregator.
using Microsoft.Practices.Composite.Presentation.Events;

namespace BelneLia.ActivationDashboard.Infrastructure.Events
{
    /// <summary>Carries whether the dashboard is to be shown.</summary>
    public partial class ShowOrHideDashboardEventArgs
    {
        public ShowOrHideDashboardEventArgs(bool show)
        {
            Show = show;
        }

        public bool Show { get; private set; }
    }

    /// <summary>Shows or hides the dashboard.</summary>
    public partial class ShowOrHideDashboardEvent : CompositePresentationEvent<ShowOrHideDashboardEventArgs>
    {
    }
}
