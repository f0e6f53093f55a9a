// Stand-in for the equipment analysis events (BelneLia.EquipmentAnalysis.Infrastructure.Events): published through the Prism event aggregator.
using System;
using Microsoft.Practices.Composite.Presentation.Events;

namespace BelneLia.EquipmentAnalysis.Infrastructure.Events
{
    /// <summary>What a tree update does.</summary>
    public enum TreeViewOperation
    {
        Refresh,
    }

    /// <summary>Carries the tree update to make.</summary>
    public partial class UpdatePSVTreeViewEventArgs : EventArgs
    {
        public TreeViewOperation Operation { get; set; }
    }

    /// <summary>Updates the PSV tree.</summary>
    public partial class UpdatePSVTreeViewEvent : CompositePresentationEvent<UpdatePSVTreeViewEventArgs>
    {
    }

    /// <summary>The PSV unit set changed.</summary>
    public partial class PSVUnitSetChangedEvent : CompositePresentationEvent<EventArgs>
    {
    }

    /// <summary>The PSV default design code changed.</summary>
    public partial class PSVDesignCodeChangedEvent : CompositePresentationEvent<EventArgs>
    {
    }

    /// <summary>Carries a change of the host's PSV tree.</summary>
    public partial class UpdateTreeViewEventArgs : EventArgs
    {
    }

    /// <summary>Carries the help topic asked for.</summary>
    public partial class PSVHelpEventArgs : EventArgs
    {
        public int TopicID { get; set; }
    }
}
