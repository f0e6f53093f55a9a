// Stand-in for the engine's drag-and-drop package and sim-changed event (BelneLia.RensaVex.Infrastructure) that the native form host and the engine task queue use.
using System;
using System.Collections.Generic;
using Microsoft.Practices.Composite.Presentation.Events;

namespace BelneLia.RensaVex.Infrastructure
{
    /// <summary>The engine variables dragged from a form: for each, the viewable's handle and the variable's description.</summary>
    [Serializable]
    public partial class DragDropPackage
    {
        public DragDropPackage()
        {
            ProcessID = System.Diagnostics.Process.GetCurrentProcess().Id;
            ViewableHandles = new List<long>();
            VarDescs = new List<string>();
        }

        /// <summary>The process that made the package.</summary>
        public int ProcessID { get; set; }

        public List<long> ViewableHandles { get; set; }

        public List<string> VarDescs { get; set; }
    }
}

namespace BelneLia.RensaVex.Infrastructure.Events
{
    /// <summary>Carries nothing: the simulation changed.</summary>
    public partial class SimChangedEventArgs : EventArgs
    {
    }

    /// <summary>The simulation changed (published after a solve).</summary>
    public partial class SimChangedEvent : CompositePresentationEvent<SimChangedEventArgs>
    {
    }
}
