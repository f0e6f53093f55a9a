// Stand-in for the exchanger design events (Belnelia.ExchangerDesign.Infrastructure.Events): published through the Prism event aggregator.
using System;
using Microsoft.Practices.Composite.Presentation.Events;

namespace Belnelia.ExchangerDesign.Infrastructure.Events
{
    /// <summary>Carries what the exchanger design console did, and on which object.</summary>
    public partial class ConsoleEventArgs : EventArgs
    {
        public string Event { get; set; }

        public string ObjectKey { get; set; }
    }

    /// <summary>The exchanger design console did something.</summary>
    public partial class ConsoleEvent : CompositePresentationEvent<ConsoleEventArgs>
    {
    }

    /// <summary>Carries the old and new names and keys of a renamed object.</summary>
    public partial class RenameEventArgs : EventArgs
    {
        public string NewName { get; set; }

        public string NewKey { get; set; }

        public string OldName { get; set; }

        public string OldKey { get; set; }
    }

    /// <summary>An object was renamed.</summary>
    public partial class RenameEvent : CompositePresentationEvent<RenameEventArgs>
    {
    }

    /// <summary>Carries the object the engine updated and what it did.</summary>
    public partial class EngineUpdateEventArgs : EventArgs
    {
        public string ObjectKey { get; set; }

        public string Action { get; set; }
    }

    /// <summary>The engine updated an object.</summary>
    public partial class EngineUpdateEvent : CompositePresentationEvent<EngineUpdateEventArgs>
    {
    }

    /// <summary>Made when the host starts or stops closing its case.</summary>
    public partial class HysysCloseCaseChangedArgs : EventArgs
    {
        public HysysCloseCaseChangedArgs(bool isClosing)
        {
        }
    }

    /// <summary>The host started or stopped closing its case.</summary>
    public partial class HysysCloseCaseChangedEvent : CompositePresentationEvent<HysysCloseCaseChangedArgs>
    {
    }

    /// <summary>Carries the key of the object deleted.</summary>
    public partial class DeletedEventArgs : EventArgs
    {
        public string ObjectKey { get; set; }
    }

    /// <summary>An object was deleted: its exchanger design forms close.</summary>
    public partial class DeletedEvent : CompositePresentationEvent<DeletedEventArgs>
    {
    }
}
