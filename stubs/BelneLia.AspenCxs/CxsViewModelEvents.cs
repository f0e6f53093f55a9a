// Stand-in for the AspenCxs view-model events and disposal contract (BelneLia.AspenCxs.CxsViewModel, .CompositeEvents) that the form host uses.
using System;
using Microsoft.Practices.Composite.Presentation.Events;

namespace BelneLia.AspenCxs.CxsViewModel
{
    /// <summary>Form content whose view model the host disposes when the form closes.</summary>
    public partial interface IViewModelDisposable
    {
        void DisposeViewModel();
    }
}

namespace BelneLia.AspenCxs.CxsViewModel.CompositeEvents
{
    /// <summary>Whether results are available (null: not known).</summary>
    public partial class ResultsAvailableEventArgs : EventArgs
    {
        public bool? Available { get; set; }
    }

    /// <summary>The availability of results changed.</summary>
    public partial class ResultsAvailableEvent : CompositePresentationEvent<ResultsAvailableEventArgs>
    {
    }
}
