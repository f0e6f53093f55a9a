// Stand-in for the model-manager form's next-button event and the older model-manager container type (BelneLia.LanroVex.MMControls.CompositeEvents, PrismPractiseMMControls) that the form hosts use.
using System;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Presentation.Events;

namespace BelneLia.LanroVex.MMControls.CompositeEvents
{
    /// <summary>Carries nothing: the form's Next button was clicked.</summary>
    public partial class NextButtonClickedEventArgs : EventArgs
    {
    }

    /// <summary>The form's Next button was clicked.</summary>
    public partial class NextButtonClickedEvent : CompositePresentationEvent<NextButtonClickedEventArgs>
    {
    }
}

namespace PrismPractiseMMControls
{
    /// <summary>The older model-manager view-model container, whose forms the host does not wrap.</summary>
    public partial class MMViewModelContainer : UserControl
    {
    }
}
