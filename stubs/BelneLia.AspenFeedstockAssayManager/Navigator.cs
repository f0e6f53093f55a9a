// Stand-in for the feedstock assay manager's UI contracts (BelneLia.AspenFeedstockAssayManager.UI.Infrastructure) that the navigator's assay subtree uses.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite.Presentation.Events;

namespace BelneLia.AspenFeedstockAssayManager.UI.Infrastructure
{
    /// <summary>The assay document of the open case: its model tree and the navigator nodes made from it.</summary>
    public partial interface IAfamDocument
    {
        IAfamViewModel GetCurrentCaseModel();
        IAfamViewModel GetViewModelByUUID(Guid id);
        SimpleNavigatorTreeNode CreateNodeByViewModel(IAfamViewModel viewModel);
        void UpdateNodes(NavigatorTreeNode root);
        void RemoveTreeNode(NavigatorTreeNode node);
    }

    /// <summary>A model of the assay tree (case, assay folder, assay...).</summary>
    public partial interface IAfamViewModel
    {
        string Name { get; set; }
        Guid DataId { get; }
        bool IsEnable { get; }
        AFAMNodeConfig NodeConfig { get; }
        IList<IAfamViewModel> Children { get; }
    }

    /// <summary>A navigator node that shows an assay model.</summary>
    public partial interface IAfamNavigatorTreeNode
    {
    }

    /// <summary>How a model is shown in the navigator: text, image and the screen it opens.</summary>
    public partial class AFAMNodeConfig
    {
        public string NodeDisplayText { get; set; }
        public ImageSource Image { get; set; }
        public string MainFactoryKey { get; set; }
        public object MainSubject { get; set; }
    }

    /// <summary>The subject of an assay screen: the model it shows.</summary>
    public partial class AFAMScreenSubject : ScreenSubject
    {
        public IAfamViewModel ViewModel { get; set; }
    }

    /// <summary>Asks the navigator to rebuild ("refresh", the default) or re-sync ("update") the assay subtree.</summary>
    public partial class AFAMRefreshTreeEventArgs : EventArgs
    {
        public AFAMRefreshTreeEventArgs()
        {
            Type = "refresh";
        }

        public string Type { get; set; }
    }

    /// <summary>Sub-models added under a model (or under the first top-level node when Updatenode is null).</summary>
    public partial class AFAMAddNodeEventArgs : EventArgs
    {
        private readonly List<IAfamViewModel> _subModels = new List<IAfamViewModel>();

        public IAfamViewModel Updatenode { get; set; }
        public List<IAfamViewModel> SubModels { get { return _subModels; } }
    }

    /// <summary>Sub-models removed from under a model.</summary>
    public partial class AFAMDeleteNodeEventArgs : EventArgs
    {
        private readonly List<IAfamViewModel> _subModels = new List<IAfamViewModel>();

        public IAfamViewModel Updatenode { get; set; }
        public List<IAfamViewModel> SubModels { get { return _subModels; } }
    }

    /// <summary>A path of node keys to select, and whether its screen is shown.</summary>
    public partial class AFAMNavigatorToEventArgs : EventArgs
    {
        private readonly List<string> _path = new List<string>();

        public List<string> Path { get { return _path; } }
        public bool ShowScreen { get; set; }
    }

    /// <summary>The panes (screens) to close, by pane name.</summary>
    public partial class AFAMCloseScreensEventArgs : EventArgs
    {
        private readonly Collection<string> _paneNames = new Collection<string>();

        public Collection<string> PaneNames { get { return _paneNames; } }
    }

    public partial class AFAMRefreshTreeEvent : CompositePresentationEvent<AFAMRefreshTreeEventArgs> { }
    public partial class AFAMAddNodeEvent : CompositePresentationEvent<AFAMAddNodeEventArgs> { }
    public partial class AFAMDeleteNodeEvent : CompositePresentationEvent<AFAMDeleteNodeEventArgs> { }
    public partial class AFAMNavigatorToEvent : CompositePresentationEvent<AFAMNavigatorToEventArgs> { }
    public partial class AFAMCloseScreensEvent : CompositePresentationEvent<AFAMCloseScreensEventArgs> { }
}
