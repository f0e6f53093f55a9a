/*
 * Backs a HYSYS navigator tree whose nodes come from a derived class's root node. It offers the
 * filters all, object and status, and forwards filter changes to the root's children and to a
 * published event. Navigation splits a dotted path and walks it from the root with FindChild,
 * expanding each intermediate node. OnNext and IncompleteNode locate the next node that is not
 * complete, skipping Results forms, by depth-first search. Backslash data paths are mapped to
 * nodes by matching their resolved data path.
 */
namespace RensaVex.Modules.HysysBrowser
{
    using System;
    using BelneLia.RensaVex.Infrastructure;
    using BelneLia.RensaVex.Infrastructure.Events;
    using BelneLia.RensaVex.Localization.Properties;
    using BelneLia.RensaVex.Modules.HysysApplication;
    using BelneLia.Visualisation.CommonShell;
    using Microsoft.Practices.Composite.Events;

    public abstract class HysysNavigatorViewModel : TreeNavigatorViewModel
    {
        protected HysysNavigatorViewModel(IUnityContainer container, IHysysApplication application, IHysysBrowserMetadataCatalog browserMetaData)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            if (browserMetaData == null)
            {
                throw new ArgumentNullException("browserMetaData");
            }

            this.Container = container;

            this.IsFilterVisible = true;

            this.FilterOptions.Add(Resources.FilterAll);
            this.FilterOptions.Add(Resources.Object);
            this.FilterOptions.Add(Resources.Status);

            // The first option, the "all" filter, is selected initially.
            this.SelectedFilter = this.FilterOptions[0];
        }

        protected IUnityContainer Container { get; private set; }

        protected HysysNavigatorRoot RootNode { get; set; }

        public override NavigatorTreeNodeCollection Children
        {
            get
            {
                if (this.RootNode != null)
                {
                    // Children come from the root node, so the tree is empty until a derived class
                    // sets RootNode.
                    return this.RootNode.Children;
                }

                return null;
            }
        }

        /// <summary>
        /// If the path's first segment is not the leaf id of any root child under the current filter, the filter is
        /// reset to "all" so the target node becomes reachable.
        /// </summary>
        public void MatchFilterToPath(string navigationPath)
        {
            if (this.RootNode.PathFilteredOut(navigationPath))
            {
                this.SelectedFilter = Resources.FilterAll;
            }
        }

        /// <summary>
        /// Reports whether intermediate nodes had to be expanded, and uses that to decide whether
        /// to wait for the dispatcher. The method itself always returns true.
        /// </summary>
        public override bool SynchronizeWithScreen(ScreenContentControl screen)
        {
            bool ret = false;
            if (screen.NavigationGroupKey == this.RootNode.NavigationGroupKey)
            {
                var screenSubject = screen.ScreenSubject as HysysFormScreenSubject;
                if (screenSubject != null)
                {
                    // The screen subject's key is a dotted path such as "A.B.C". It is walked
                    // segment by segment from the root, and false is returned as soon as a segment
                    // has no matching child.
                    var path = screenSubject.Key.Split(new char[] { '.' });
                    HysysBrowserNode current = this.RootNode as HysysBrowserNode;
                    for (int i = 0; i < path.Length; i++)
                    {
                        current = current.FindChild(path[i]) as HysysBrowserNode;
                        if (current == null)
                        {
                            return false;
                        }

                        if (i != path.Length - 1)
                        {
                            // ret becomes true only when some intermediate node was collapsed
                            // before this call, meaning new tree content will appear.
                            if (!ret && !current.IsExpanded)
                            {
                                ret = true;
                            }

                            current.IsExpanded = true;
                        }
                    }

                    if (!current.IsSelected)
                    {
                        current.IsSelected = true;
                    }
                }
            }

            // The wait runs when nodes were expanded or the screen is a PFD control, but never for
            // a PFD control that is already loaded.
            if ((ret || (screen is BelneLia.RensaVex.Modules.HysysFlowsheet.HysysPfdControl)) &&
                 !((screen is BelneLia.RensaVex.Modules.HysysFlowsheet.HysysPfdControl) && ((screen as BelneLia.RensaVex.Modules.HysysFlowsheet.HysysPfdControl).IsLoaded)))
            {
                try
                {
                    // Invoking an empty delegate synchronously at Loaded priority returns only
                    // after queued dispatcher work of higher priority, such as layout of the newly
                    // expanded nodes, has run.
                    System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(
                        delegate
                        {
                        }, System.Windows.Threading.DispatcherPriority.Loaded);
                }
                catch (Exception)
                {
                }
            }

            return true;
        }

        /// <summary>
        /// A null or empty path does nothing, and so does a segment with no matching child.
        /// Otherwise every intermediate node is expanded, and so is the target when it has
        /// children. The target is then selected without side effects and its screen is shown.
        /// </summary>
        public override void NavigateTo(string navigationPath, ShowScreenOptions options)
        {
            if (string.IsNullOrEmpty(navigationPath))
            {
                return;
            }

            var path = navigationPath.Split(new char[] { '.' });
            HysysBrowserNode current = this.RootNode as HysysBrowserNode;
            for (int i = 0; i < path.Length; i++)
            {
                current = current.FindChild(path[i]) as HysysBrowserNode;
                if (current == null)
                {
                    return;
                }

                if (i != path.Length - 1)
                {
                    current.IsExpanded = true;
                }
            }

            if (current.Children.Count > 0)
            {
                current.IsExpanded = true;
            }

            if (current != null)
            {
                current.SetSelectedWithoutSideEffects(true);
                current.ExecuteShowScreen(options);
            }
        }

        /// <summary>
        /// Moves the selection to the next node that is not complete and not a Results form, in
        /// tree order after the selected node. With nothing selected, the search starts at the top
        /// of the tree.
        /// </summary>
        public void OnNext()
        {
            if (this.RootNode != null)
            {
                HysysBrowserNode currentNode = this.FindSelectedNode(null);
                HysysBrowserNode child = null;
                if (currentNode == null)
                {
                    child = this.CheckChildren(this.RootNode);
                }
                else
                {
                    HysysBrowserNode prevNode = null;
                    bool climbed = false;
                    // Each pass tries the current node's subtree, unless the pass just climbed to it;
                    // on failure it moves to the next sibling, or climbs a level when the node was the last sibling.
                    while (currentNode != null && (climbed || (child = this.CheckChildren(currentNode)) == null))
                    {
                        climbed = false;
                        HysysBrowserNode parentNode = currentNode.Parent as HysysBrowserNode;
                        if (parentNode == null)
                        {
                            child = null;
                            break;
                        }

                        bool found = false;
                        prevNode = null;
                        // Scans the parent's children for the current node, then takes its next
                        // sibling.
                        foreach (NavigatorTreeNode node in parentNode.Children)
                        {
                            HysysBrowserNode hysysNode = node as HysysBrowserNode;
                            if (hysysNode != null)
                            {
                                if (hysysNode == currentNode)
                                {
                                    found = true;
                                    prevNode = currentNode;
                                    currentNode = null;
                                }
                                else if (found)
                                {
                                    currentNode = hysysNode;
                                    // A childless, incomplete, non-Results sibling is the target
                                    // itself. A sibling with children becomes currentNode, and the
                                    // next pass searches its subtree with CheckChildren.
                                    if (hysysNode.Children.Count == 0 && !hysysNode.IsComplete && hysysNode.NodeMetadata.FormFilter != BrowserFormType.Results)
                                    {
                                        child = hysysNode;
                                    }

                                    break;
                                }
                            }
                        }

                        if (child != null)
                        {
                            break;
                        }

                        // move up a level
                        if ((currentNode == null) && (prevNode != null))
                        {
                            currentNode = prevNode.Parent as HysysBrowserNode;
                            climbed = true;
                        }
                    }
                }

                if (child != null)
                {
                    this.NavigateTo(child.ConstructFullPath(), new ShowScreenOptions());
                }
            }
        }

        /// <summary>
        /// Depth-first, pre-order search for the first selected node under parent, or under the
        /// root when parent is null. It returns null when nothing is selected.
        /// </summary>
        public HysysBrowserNode FindSelectedNode(HysysBrowserNode parent)
        {
            HysysBrowserNode selectedNode = null;
            if (parent == null)
            {
                parent = this.RootNode;
            }

            foreach (NavigatorTreeNode node in parent.Children)
            {
                HysysBrowserNode hysysNode = node as HysysBrowserNode;
                if (hysysNode != null)
                {
                    if (hysysNode.IsSelected)
                    {
                        selectedNode = hysysNode;
                        break;
                    }
                    else if (hysysNode.Children.Count > 0)
                    {
                        selectedNode = this.FindSelectedNode(hysysNode);
                        if (selectedNode != null)
                        {
                            break;
                        }
                    }
                }
            }

            return selectedNode;
        }

        protected abstract ViewFilterChangedEventArgs CreateViewFilterChangedEventArgs(ViewsFilterOption oldOption, ViewsFilterOption newOption);

        /// <summary>
        /// Raising a change for Children makes bindings read the root's collection again.
        /// </summary>
        private void application_ActiveDocumentChanged(object sender, EventArgs e)
        {
            this.OnPropertyChanged("Children");
        }

        /// <summary>
        /// The new option is applied to the root's direct children only, then the event is
        /// published with both the old and new options.
        /// </summary>
        protected override void OnSelectedFilterChanged(string oldValue, string newValue)
        {
            ViewsFilterOption oldOption = ConvertToViewsFilterOption(oldValue);
            ViewsFilterOption newOption = ConvertToViewsFilterOption(newValue);
            if (this.RootNode != null)
            {
                foreach (NavigatorTreeNode node in this.RootNode.Children)
                {
                    if (node is HysysBrowserNode hysysNode)
                    {
                        hysysNode.ApplyViewsFilterOption(newOption);
                    }
                }
            }

            this.PublishFilterChangedEvent(oldOption, newOption);
            this.OnPropertyChanged("SelectedFilter");
        }

        private void PublishFilterChangedEvent(ViewsFilterOption oldOption, ViewsFilterOption newOption)
        {
            if (this.Container != null)
            {
                ViewFilterChangedEventArgs args = this.CreateViewFilterChangedEventArgs(oldOption, newOption);
                var eventAggregator = this.Container.Resolve<IEventAggregator>();
                eventAggregator.GetEvent<ViewFilterChangedEvent>().Publish(args);
            }
        }
        /// <summary>
        /// Maps a backslash data path to its node and returns that node's first incomplete
        /// descendant. If there is none, it returns the node itself, or null when the path matches
        /// no node.
        /// </summary>
        public HysysBrowserNode IncompleteNode(string dataPath)
        {
            HysysBrowserNode node = BrowserPath(dataPath);
            HysysBrowserNode incombleteNode = null;
            if (node != null)
            {
                incombleteNode = CheckChildren(node);
            }
            if (incombleteNode != null)
            {
                return incombleteNode;
            }
            return node;
        }

        /// <summary>
        /// Follows the first child that is incomplete and not a Results form, expanding it. It
        /// recurses when that child has children and returns it when it has none. Only that first
        /// branch is searched, so its result is final even when null.
        /// </summary>
        private HysysBrowserNode CheckChildren(HysysBrowserNode parent)
        {
            HysysBrowserNode incomplete = null;
            if (parent != null)
            {
                foreach (NavigatorTreeNode node in parent.Children)
                {
                    HysysBrowserNode hysysNode = node as HysysBrowserNode;
                    if (hysysNode != null && !hysysNode.IsComplete && !(hysysNode.NodeMetadata.FormFilter == BrowserFormType.Results))
                    {
                        hysysNode.IsExpanded = true;
                        if (hysysNode.Children.Count > 0)
                        {
                            incomplete = CheckChildren(hysysNode);
                            break;
                        }
                        else
                        {
                            incomplete = hysysNode;
                            break;
                        }
                    }
                }
            }

            return incomplete;
        }

        /// <summary>
        /// Matching ignores case under the current culture. The "all" text and any unknown text map
        /// to None.
        /// </summary>
        internal static ViewsFilterOption ConvertToViewsFilterOption(string filterText)
        {
            if (string.Equals(filterText, Resources.Object, System.StringComparison.CurrentCultureIgnoreCase))
            {
                return ViewsFilterOption.Objects;
            }
            else if (string.Equals(filterText, Resources.Status, System.StringComparison.CurrentCultureIgnoreCase))
            {
                return ViewsFilterOption.Status;
            }

            return ViewsFilterOption.None;
        }

        public HysysBrowserNode BrowserPath(string dataPath)
        {
            // Empty segments are dropped, so "\FlowSheetObjects\UnitOps" and
            // "FlowSheetObjects\\UnitOps" both become "Top.appModel.FlowSheetObjects.UnitOps". The
            // prefix is the same value as the root's data root.
            var parts = dataPath.Split(new char[] { '\\' });
            string _path = "Top.appModel";
            foreach (var s in parts)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    _path += "." + s;
                }
            }

            return FindNodeByDataPathResolved(RootNode, _path);
        }

        /// <summary>
        /// Depth-first search from start for the first node whose resolved data path equals the
        /// string exactly, with a case-sensitive ordinal comparison.
        /// </summary>
        private HysysBrowserNode FindNodeByDataPathResolved(HysysBrowserNode start, string stringToMatch)
        {
            HysysBrowserNode foundNode = null;
            if (stringToMatch.Equals(start.DataPathResolved))
            {
                return start;
            }
            else
            {
                for (int i = 0; i < start.Children.Count; i++)
                {
                    HysysBrowserNode node = start.Children[i] as HysysBrowserNode;
                    if (node != null)
                    {
                        foundNode = FindNodeByDataPathResolved(node, stringToMatch);
                        if (foundNode != null)
                        {
                            break;
                        }
                    }
                }
            }

            return foundNode;
        }

        /// <summary>
        /// HysysObjectNode fills this as a cache of all unit-operation paths and reuses it.
        /// HysysNavigatorRoot clears it on display updates under the Status or Object filter.
        /// </summary>
        public string[] CurrentNodePaths { get; set; }
    }
}
