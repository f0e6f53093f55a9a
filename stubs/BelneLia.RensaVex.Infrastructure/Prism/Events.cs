// Stand-in for the engine's composite events (BelneLia.RensaVex.Infrastructure.Events): each event carries its arguments from publisher to subscribers through the Prism event aggregator.
using Microsoft.Practices.Composite.Presentation.Events;

namespace BelneLia.RensaVex.Infrastructure.Events
{
    public partial class UpdateUIEvent : CompositePresentationEvent<UpdateUIEventArgs> { }
    public partial class ObjectDeleteEvent : CompositePresentationEvent<ObjectDeleteEventArgs> { }
    public partial class ObjectRenameEvent : CompositePresentationEvent<ObjectRenameEventArgs> { }
    public partial class ObjectAddEvent : CompositePresentationEvent<ObjectAddEventArgs> { }
    public partial class ObjectChangeEvent : CompositePresentationEvent<ObjectChangeEventArgs> { }
    public partial class ConfigurationChangedEvent : CompositePresentationEvent<ConfigurationChangedEventArg> { }
    public partial class ViewFilterChangedEvent : CompositePresentationEvent<ViewFilterChangedEventArgs> { }
    public partial class SolverUpdateEvent : CompositePresentationEvent<SolverUpdateEventArgs> { }
    public partial class SolveCompleteEvent : CompositePresentationEvent<SolveCompleteEventArgs> { }
    public partial class SelectedUnitsChangedEvent : CompositePresentationEvent<SelectedUnitsChangedEventArgs> { }
    public partial class NavigateToEvent : CompositePresentationEvent<NavigateToEventArgs> { }
    public partial class ActiveDocumentChangedEvent : CompositePresentationEvent<ActiveDocumentChangedEventArgs> { }
    public partial class ViewChangedEvent : CompositePresentationEvent<ViewChangedEventArgs> { }
    public partial class ShowHelpEvent : CompositePresentationEvent<ShowHelpEventArgs> { }
    public partial class MethodChangedEvent : CompositePresentationEvent<MethodChangedEventArgs> { }
    public partial class ActiveModeChangedEvent : CompositePresentationEvent<ActiveModeChangedEventArg> { }
    public partial class SessionEndEvent : CompositePresentationEvent<SessionEndEventArgs> { }
}
