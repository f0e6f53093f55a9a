/*
 * Keeps a properties navigator tree in step with AFAM view models held by an IAfamDocument, and
 * navigates through that tree. The constructor builds the root node and subscribes to document
 * changes and to four aggregator events, whose handlers refresh, add, delete or navigate to nodes.
 * Nodes are tied to view models only by string keys: a node matches a model when its KeyReadOnly
 * equals the model's DataId as a string. Tree nodes are built from models by
 * Document.CreateNodeByViewModel. Screens opened from a node get a pane name built from that
 * node's key by AFAM_MakeLegalPaneName, and the close-screens event uses the same name. Container,
 * EventAggregator, RootNode and Children are shared by every handler.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using BelneLia.AspenFeedstockAssayManager.UI.Infrastructure;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.Localization.Properties;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite.Events;
using HysysShell;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Properties navigator - includes generated Data and Custom Data Properties
    /// </summary>
    // InContextGuidance-Begin
    public class HysysPropertiesNavigatorViewModel : HysysNavigatorViewModel
    // InContextGuidance-End
    {
        /// <summary>
        /// Resolved from the container in the constructor, then used both to subscribe the handlers
        /// and to publish refresh and close-screen events, so the handlers that publish need it set
        /// first.
        /// </summary>
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Creates a properties navigator
        /// </summary>
        /// <param name="container">Object container</param>
        /// <param name="application">Application adaptor</param>
        /// <param name="browserMetaData">Packages metaData</param>
        public HysysPropertiesNavigatorViewModel(IUnityContainer container, IHysysApplication application, IHysysBrowserMetadataCatalog browserMetaData)
            : base(container, application, browserMetaData)
        {
            // Drops the Object entry from FilterOptions before the root node is created.
            FilterOptions.Remove(Resources.Object);

            // The root node is given this view model, along with the same container, application
            // and metadata.
            RootNode = new HysysPropertiesNavigatorRoot(container, application, browserMetaData, this);
            // The handler only raises a Children change, so bindings read the tree again for the
            // new active document.
            application.ActiveDocumentChanged += application_ActiveDocumentChanged;

            // The refresh event carries a Type string that selects between the "refresh" and
            // "update" branches of AFAM_RefreshNodes.
            EventAggregator = Container.Resolve<IEventAggregator>();
            EventAggregator.GetEvent<AFAMRefreshTreeEvent>().Subscribe(AFAM_RefreshNodes);
            EventAggregator.GetEvent<AFAMAddNodeEvent>().Subscribe(AFAM_AddNodes);
            EventAggregator.GetEvent<AFAMNavigatorToEvent>().Subscribe(AFAM_NavigatorToNode);
            EventAggregator.GetEvent<AFAMDeleteNodeEvent>().Subscribe(AFAM_DeleteNodes);
            // Application is assigned after the subscriptions; AFAM_RefreshNodes returns early
            // whenever Application is null or is not a HysysApplication.
            this.Application = application;
        }

        /// <summary>
        /// Gets the Hysys application.
        /// </summary>
        /// <value>The application.</value>
        public IHysysApplication Application
        {
            get;
            private set;
        }

        private void application_ActiveDocumentChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("Children");
        }

        /// <summary>
        /// Switching to the Status filter, or from Status back to All, tears the tree down and
        /// rebuilds it; every other filter change goes to the base class alone.
        /// </summary>
        protected override void OnSelectedFilterChanged(string oldValue, string newValue)
        {
            if(SelectedFilter == Resources.Status || (oldValue == Resources.Status && SelectedFilter == Resources.FilterAll))
            {
                // The root is marked deleted and unloaded before the base applies the new filter,
                // so the Children read triggered just below builds the tree under that filter.
                RootNode.Deleted();
                RootNode.Unload();
            
                base.OnSelectedFilterChanged(oldValue, newValue);
            
                OnPropertyChanged("Children");
            
                // Publishes fresh refresh args so the AFAM handler can run again on the rebuilt
                // tree; which branch it takes depends on the Type those args carry.
                EventAggregator.GetEvent<AFAMRefreshTreeEvent>().Publish(new AFAMRefreshTreeEventArgs());
            }
            else
            {
                base.OnSelectedFilterChanged(oldValue, newValue);
            }
        }

        protected override ViewFilterChangedEventArgs CreateViewFilterChangedEventArgs(ViewsFilterOption oldOption, ViewsFilterOption newOption)

        {
            // Filter-change notifications raised by this navigator are tagged with the Properties
            // group key.
            return new ViewFilterChangedEventArgs(NavigationGroupKeys.PropertiesGroup, oldOption, newOption);
        }
        /// <summary>
        ///  EventAggregator.GetEvent<AFAMRefreshTreeEvent>().Subscribe(AFAM_RefreshNodes);
        ///  Refresh navigator root node
        /// </summary>
        /// <param name="args"></param>
        private void AFAM_RefreshNodes(AFAMRefreshTreeEventArgs args)
        {
            // The document is resolved on each call rather than kept in a field, as in the other
            // AFAM handlers.
            IAfamDocument Document = Container.Resolve<IAfamDocument>();
            // Type is compared case-insensitively; a Type other than "refresh" or "update" makes
            // the handler do nothing.
            if (args.Type.Equals("refresh", StringComparison.OrdinalIgnoreCase))
            {
                HysysApplication application = Application as HysysApplication;
                // The as-cast yields null when Application is not a HysysApplication; either that
                // or IsSkipAfamRefresh set ends the refresh.
                if (application == null || application.IsSkipAfamRefresh)
                {
                    return; 
                }

                IAfamViewModel CurrentCaseModel = Document.GetCurrentCaseModel();
                if (CurrentCaseModel == null)
                {
                    return;
                }
                // The refresh goes on only when the case model has a child and the root has more
                // than five children, e.g. six root children pass and five stop it, which also
                // keeps the read of RootNode.Children[2] in range.
                int indexPetroleum = 5;
                if (CurrentCaseModel.Children.Count > 0 && RootNode.Children.Count > indexPetroleum) // refresh
                {
                    // The case model's first child is taken as the Petroleum model and given the
                    // localized Petroleum assays name.
                    IAfamViewModel Petroleum = CurrentCaseModel.Children[0];
                    Petroleum.Name = HysysBrowserResources.PetroleumAssays;
                    // When position 2 already holds an AFAM node, nothing is inserted; the branch
                    // is only built when some other node sits there.
                    if (!(RootNode.Children[2] is IAfamNavigatorTreeNode))
                    {
                        SimpleNavigatorTreeNode PetroleumNavigatorNode = Document.CreateNodeByViewModel(Petroleum);
                        if (PetroleumNavigatorNode != null)
                        {
                            if (Container != null)
                            {
                                IHysysAppSession session = Container.Resolve<IHysysAppSession>();
                                if (session != null)
                                {
                                    // Visibility is set only for a node whose text begins with the
                                    // Petroleum assays resource text.
                                    if (PetroleumNavigatorNode.Text.StartsWith(HysysBrowserResources.PetroleumAssays))
                                    {
                                        // A session value of zero hides the node; any other value
                                        // makes a hidden node visible again.
                                        if ((int)session.GetSpecValueFromSession("Document.0/FluidPkgMgr.300/UIFluidPkgManager.300:Enum.600") == 0)
                                        {
                                            // in Map view
                                            PetroleumNavigatorNode.IsVisible = false;
                                        }
                                        else if (!PetroleumNavigatorNode.IsVisible)
                                        // Rebuild Assay Managers (Excel -> Map)
                                        {
                                            PetroleumNavigatorNode.IsVisible = true;
                                        }
                                    }
                                }
                            }

                            // Inserting at 2 shifts the node that was at 2, and every later one,
                            // down by one place.
                            RootNode.Children.Insert(2, PetroleumNavigatorNode);
                            // The group key is copied from the root so screens opened from this
                            // node belong to the same navigation group; each child and grandchild
                            // below gets the same key.
                            PetroleumNavigatorNode.ScreenSubject.NavigationGroupKey = RootNode.NavigationGroupKey;

                            // Only two levels are built under Petroleum: enabled children, and all
                            // children of those; a disabled child is skipped together with
                            // everything beneath it.
                            if (Petroleum.Children.Count > 0)
                            {
                                foreach (IAfamViewModel Child in Petroleum.Children)
                                {
                                    if (Child.IsEnable)
                                    {
                                        SimpleNavigatorTreeNode node = Document.CreateNodeByViewModel(Child);
                                        if (node != null)
                                        {
                                            node.ScreenSubject.NavigationGroupKey = RootNode.NavigationGroupKey;
                                            PetroleumNavigatorNode.Children.Add(node);
                                        }

                                        // Grandchildren are built only when their parent node was
                                        // created, since they are added to that node.
                                        if (node != null && Child.Children.Count > 0)
                                        {
                                            foreach (IAfamViewModel subChild in Child.Children)
                                            {
                                                SimpleNavigatorTreeNode childNavigatorNode = Document.CreateNodeByViewModel(subChild);
                                                if (childNavigatorNode != null)
                                                {
                                                    childNavigatorNode.ScreenSubject.NavigationGroupKey = RootNode.NavigationGroupKey;
                                                    node.Children.Add(childNavigatorNode);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (args.Type.Equals("update", StringComparison.OrdinalIgnoreCase))
            {
                // The update branch passes each visible top-level node to Document.UpdateNodes;
                // hidden top-level nodes are skipped.
                foreach (NavigatorTreeNode root in this.Children)
                {
                    if (root.IsVisible)
                    {
                        Document.UpdateNodes(root);
                    }
                }
            }
        }
        /// <summary>
        /// Update Navigator nodes 
        /// </summary>
        /// <param name="root"></param>
        public void AFAM_UpdateNodes(NavigatorTreeNode root)
        {
            // Walks the subtree depth first, refreshing each child node from the view model named
            // by its key, then descending into it, so every descendant of root is visited.
            IAfamDocument Document = Container.Resolve<IAfamDocument>();
            foreach (NavigatorTreeNode node in root.Children)
            {
                SimpleNavigatorTreeNode childNode = node as SimpleNavigatorTreeNode;
                Guid id;
                // Only keys that parse as a Guid are looked up; other nodes are not refreshed from
                // a model but are still checked for visibility and descended into.
                if (childNode != null && !string.IsNullOrEmpty(childNode.KeyReadOnly) && Guid.TryParse(childNode.KeyReadOnly, out id))
                {
                    IAfamViewModel Model = Document.GetViewModelByUUID(id);
                    if (Model != null)
                    {
                        AFAMNodeConfig NodeConfig = Model.NodeConfig;
                        childNode.Text = NodeConfig.NodeDisplayText;
                        // The key is rewritten to the model's DataId string, the form that
                        // AFAM_FindNodeByViewModel and AFAM_GetSubNodeByViewModel compare against.
                        childNode.Key = Model.DataId.ToString();
                        childNode.Image = NodeConfig.Image;
                        childNode.IsVisible = Model.IsEnable;
                    }
                }
                if (!childNode.IsVisible)
                {
                    // The pane name comes from the node key through AFAM_MakeLegalPaneName, the
                    // same way AFAM_NavigateTo names the pane it opens, so the close event names
                    // that same pane.
                    AFAMCloseScreensEventArgs EventArgs = new AFAMCloseScreensEventArgs();
                    EventArgs.PaneNames.Add(AFAM_MakeLegalPaneName(childNode.Key));
                    EventAggregator.GetEvent<AFAMCloseScreensEvent>().Publish(EventArgs);
                }
                AFAM_UpdateNodes(node);
            }
        }
        /// <summary>
        /// Pane names must start with a letter or "_" (be a legal XML id starting with a letter or "_"),
        /// If the name is not legal then functions that take the name as argument (such as Hide) will fail.
        /// These assay uuids are not a legal name for the Pane. but are required to be unique.
        ///  MakeLegalPaneName will change the uuid so that it becomes a Pane.Name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool AFAM_IsLegalPaneName(string name)
        {
            // A name is legal only when it is non-empty, starts with a letter or underscore, and
            // contains only letters, digits and underscores; e.g. "_a1" passes, while "1a" and
            // "a-b" fail. Char.IsLetter also accepts non-ASCII letters.
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            if (!(Char.IsLetter(name[0]) || name[0] == '_'))
            {
                return false;
            }
            foreach (char c in name)
            {
                if (!(c == '_' || Char.IsLetterOrDigit(c)))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// function name:  AFAM_MakeLegalPaneName
        /// title after change:   CMM-U49270-（5）-2：
        /// The navigator reports an error opening Assay Management and Characterization node without Assay selection
        ///
        /// AFAM_MakeLegalPaneName converts a screen subject ID to an suitable .NET control ID
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string AFAM_MakeLegalPaneName(string name) 
        {
            // Legal names come back unchanged; otherwise a name whose first character is not a
            // letter or underscore gets a leading underscore, and each character other than a
            // letter, digit or underscore becomes "0x" plus its lowercase hex code. E.g. "1a-b":
            // the '1' is not a letter, so "_" is added and the '1' kept, giving "_1a", then '-'
            // (45) becomes "0x2d", giving "_1a0x2db".
            if (AFAM_IsLegalPaneName(name))
            {
                return name;
            }
            StringBuilder sb = new StringBuilder();
            bool first = true;
            foreach (char c in name)
            {
                // The underscore is added before the first character is handled, and that
                // character then goes through the same test as all the others, so a leading digit
                // is kept after it.
                if (first) 
                {
                    if (!(Char.IsLetter(c) || c == '_')){
                        sb.Append('_');
                    }
                    first = false;
                }
                if (c == '_' || Char.IsLetterOrDigit(c))
                {
                    sb.Append(c);
                }
                else
                {
                    // char will be "." or "-"
                    int charInt32 = Convert.ToInt32(c);
                    sb.Append(string.Format(CultureInfo.InvariantCulture, "0x{0:x}", charInt32));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Add subnodes to the treenode of specified for refresh.
        /// e.g. 
        /// EventAggregator.GetEvent<AFAMAddNodeEvent>().Subscribe(AFAM_AddNodes);
        /// </summary>
        /// <param name="args"></param>
        public void AFAM_AddNodes(AFAMAddNodeEventArgs args)
        {
            // The target node is found by the model's DataId; with no Updatenode the first
            // top-level node is used instead, and when neither yields a node the call returns.
            SimpleNavigatorTreeNode node = AFAM_FindNodeByViewModel(args.Updatenode);
            if (args.Updatenode == null && Children.Count > 0)
            {
                node = Children.First() as SimpleNavigatorTreeNode;
            }
            if (node == null)
            {
                return;
            }
            IAfamViewModel Updatenode = args.Updatenode;
            // When a model is given, the target node's text, key, aggregator, factory key and
            // subject are refreshed from it; the as-cast leaves the subject null when MainSubject
            // is not a ScreenSubject.
            if (Updatenode != null)
            {
                node.Text = Updatenode.NodeConfig.NodeDisplayText;
                node.Key = Updatenode.DataId.ToString();
                node.EventAggregator = EventAggregator;
                node.ScreenFactoryKey = Updatenode.NodeConfig.MainFactoryKey;
                node.ScreenSubject = Updatenode.NodeConfig.MainSubject as ScreenSubject;
            }
            IAfamDocument Document = Container.Resolve<IAfamDocument>();
            // Each submodel gets a newly created node, which is added to the target only when no
            // direct child of the target has the same key.
            foreach (IAfamViewModel submodel in args.SubModels)
            {
                SimpleNavigatorTreeNode subnode = Document.CreateNodeByViewModel(submodel);
                if (subnode != null)
                {
                    subnode.Text = submodel.NodeConfig.NodeDisplayText;
                    subnode.Key = submodel.DataId.ToString();
                    subnode.EventAggregator = EventAggregator;
                    subnode.ScreenFactoryKey = submodel.NodeConfig.MainFactoryKey;
                    subnode.ScreenSubject = submodel.NodeConfig.MainSubject as ScreenSubject;
                    subnode.ScreenSubject.NavigationGroupKey = RootNode.NavigationGroupKey;

                    // Only direct children of the target are compared, with ordinal string
                    // equality on the key.
                    NavigatorTreeNode n = node.Children.FirstOrDefault(
                        delegate(NavigatorTreeNode curNode) { return string.Equals(curNode.KeyReadOnly, subnode.Key); });
                    if (n == null)
                    {
                        // A newly added node gets its whole subtree built from the submodel's
                        // children.
                        node.Children.Add(subnode);
                        AFAM_GenerateSubNode(submodel, subnode);
                    }                      
                    else
                    {
                        // When a child with that key already exists, the new node is dropped and
                        // only the existing child's descendants are refreshed from their models;
                        // the existing child's own text and key are not touched.
                        AFAM_UpdateNodes(n);
                    }  
                }
            }
        }
        /// <summary>
        /// Delete the tree node of specified for refresh.
        /// e.g.
        ///  EventAggregator.GetEvent<AFAMDeleteNodeEvent>().Subscribe(AFAM_DeleteNodes);
        /// </summary>
        /// <param name="args"></param>
        private void AFAM_DeleteNodes(AFAMDeleteNodeEventArgs args)
        {
            // The parent is looked up by Updatenode, and a null Updatenode gives a null parent;
            // each submodel that has a node in the tree is removed from the document and then by
            // key from under the parent, or from the whole tree when no parent is found.
            NavigatorTreeNode node = AFAM_FindNodeByViewModel(args.Updatenode);
            IAfamDocument Document = Container.Resolve<IAfamDocument>();
            foreach (IAfamViewModel submodel in args.SubModels)
            {
                SimpleNavigatorTreeNode subnode = AFAM_FindNodeByViewModel(submodel);
                if (subnode != null)
                {
                    Document.RemoveTreeNode(subnode);
                    if (node != null)
                    {
                        AFAM_RemoveNode(node.Children, subnode);
                    }
                    else
                    {
                        AFAM_RemoveNode(this.Children, subnode);
                    }  
                }
            }
        }
        /// <summary>
        /// Remove node
        /// </summary>
        /// <param name="roots"></param>
        /// <param name="node"></param>
        public void AFAM_RemoveNode(NavigatorTreeNodeCollection roots, NavigatorTreeNode node)
        {
            // Matches are gathered first and removed after the loop, so the foreach over roots
            // never sees the collection change.
            List<NavigatorTreeNode> deletenode = new List<NavigatorTreeNode>();
            foreach (NavigatorTreeNode treenode in roots)
            {
                // Nodes without the key are searched recursively, while a matching node is removed
                // with its subtree and not descended into, so every node carrying that key is
                // removed at any depth.
                if (!string.Equals(treenode.KeyReadOnly, node.KeyReadOnly))
                {
                    AFAM_RemoveNode(treenode.Children, node);
                }
                else
                {
                    deletenode.Add(treenode);
                }
            }
            foreach (NavigatorTreeNode deletedtreenode in deletenode)
            {
                roots.Remove(deletedtreenode);
            }
        }
        /// <summary>
        /// Screen navigation by navigation path of model
        ///
        /// </summary>
        /// <param name="args">navigation path</param>
        /// <returns></returns>
        public void AFAM_NavigatorToNode(AFAMNavigatorToEventArgs args)
        {
            // Joins the path segments with PathSeparator and no trailing separator, e.g.
            // ["a","b","c"] becomes "a", separator, "b", separator, "c"; an empty path gives an
            // empty string, which AFAM_NavigateTo ignores.
            StringBuilder builder = new StringBuilder();
            int count = args.Path.Count;
            for (int index = 0; index < count; ++index)
            {
                string p = args.Path[index];
                builder.Append(p);
                if (index == count - 1)
                {
                    break;
                }
                builder.Append(PathSeparator);
            }
            // ShowScreen decides whether the node's screen is opened or the tree is only expanded
            // to the node.
            if (args.ShowScreen)
            {
                AFAM_NavigateTo(builder.ToString(), new ShowScreenOptions());
            }
            else
            {
                AFAM_ExpandToWithoutShowScreen(builder.ToString());
            }
        }
        /// <summary>
        /// NavigateTo navigation path
        /// </summary>
        /// <param name="navigationPath"></param>
        /// <param name="options"></param>
        public void AFAM_NavigateTo(string navigationPath, ShowScreenOptions options)
        {
            if (string.IsNullOrEmpty(navigationPath))
            {
                return;
            }
            // Looking the node up already expands every node on the path before the last one, even
            // when the method then returns because the model is missing or disabled.
            NavigatorTreeNode node = AFAM_FindTreeNode(navigationPath);
            
            IAfamDocument Document = Container.Resolve<IAfamDocument>();
            // The last part of navigationPath must be Guid text, otherwise the Guid constructor
            // throws FormatException.
            Guid Id = new Guid(navigationPath.Split(new[] { PathSeparator }).Last());
            IAfamViewModel vm = Document.GetViewModelByUUID(Id);
            if (vm == null)
            {
                return; // references to legacy assays. These assays are stored in the session but not in the current document
            }
            // A screen is shown only when the node exists and its view model is enabled.
            if (node != null && vm.IsEnable)
            {
                // The node is selected without side effects, and its key becomes the pane name,
                // the same name the close-screens event in AFAM_UpdateNodes uses for this node.
                node.SetSelectedWithoutSideEffects(true);
                SimpleNavigatorTreeNode selectednode = node as SimpleNavigatorTreeNode;
                if (selectednode != null)
                {
                    options.PaneName = AFAM_MakeLegalPaneName(selectednode.Key);
                }

                // Each open asks for a new tab and for reuse of an existing screen in the same
                // container.
                options.CreateNewTab = true;
                options.ReuseExisting = ShowScreenReuseOptions.ReuseInSameContainer;
                node.ExecuteShowScreen(options);
                node.IsExpanded = true;
            }
        }
        /// <summary>
        /// find navigator node by database id
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        /// 
        public SimpleNavigatorTreeNode AFAM_FindNodeByViewModel(IAfamViewModel vm)
        {
            // Each top-level node is checked itself, but only when it is a
            // SimpleNavigatorTreeNode, then its descendants; the first match in depth-first order
            // is returned.
            if (vm == null)
            {
                return null;
            }
            foreach (NavigatorTreeNode node in this.Children)
            {
                SimpleNavigatorTreeNode treenode = node as SimpleNavigatorTreeNode;
                if (treenode != null)
                {
                    if (treenode.KeyReadOnly == vm.DataId.ToString())
                    {
                        return treenode;
                    }
                }
                // A match from the subtree that is not a SimpleNavigatorTreeNode becomes null
                // after the cast, and the search goes on with the next top-level node.
                SimpleNavigatorTreeNode findNode = AFAM_GetSubNodeByViewModel(node, vm) as SimpleNavigatorTreeNode;
                if (findNode != null)
                {
                    return findNode;
                }
            }
            return null;
        }

        /// <summary>
        /// AFAM_GetSubNodeByViewModel
        /// find navigator node by database id
        /// </summary>
        /// <param name="parentnode"></param>
        /// <param name="vm"></param>
        /// <returns></returns>
        private NavigatorTreeNode AFAM_GetSubNodeByViewModel(NavigatorTreeNode parentnode, IAfamViewModel vm)
        {
            // Descendants are compared in preorder against the DataId string whatever their node
            // type, and the first match wins.
            foreach (NavigatorTreeNode node in parentnode.Children)
            {
                if (node.KeyReadOnly == vm.DataId.ToString())
                {
                    return node;
                }
                NavigatorTreeNode findNode = AFAM_GetSubNodeByViewModel(node, vm);
                if (findNode != null)
                {
                    return findNode;
                }
            }
            return null;
        }

        /// <summary>
        /// Add New Subnodes
        /// eg init panenavigatortree
        /// </summary>
        /// <param name="newsub"></param>
        /// <param name="parentnode"></param>
        private void AFAM_GenerateSubNode(IAfamViewModel newsub, NavigatorTreeNode parentnode)
        {
            // Builds the whole subtree under parentnode recursively; unlike the refresh handler it
            // does not check IsEnable, and a model whose node cannot be created is skipped with
            // all of its descendants.
            IAfamDocument Document = Container.Resolve<IAfamDocument>();
            foreach (IAfamViewModel submodel in newsub.Children)
            {
                SimpleNavigatorTreeNode subnode = Document.CreateNodeByViewModel(submodel);
                if (subnode != null)
                {
                    subnode.Text = submodel.NodeConfig.NodeDisplayText;
                    subnode.Key = submodel.DataId.ToString();
                    subnode.EventAggregator = EventAggregator;
                    subnode.ScreenFactoryKey = submodel.NodeConfig.MainFactoryKey;
                    subnode.ScreenSubject = submodel.NodeConfig.MainSubject as ScreenSubject;
                    subnode.ScreenSubject.NavigationGroupKey = RootNode.NavigationGroupKey;
                    parentnode.Children.Add(subnode);
                    AFAM_GenerateSubNode(submodel, subnode);
                }
            }
        }
        
        /// <summary>
        /// Expand and select the treeview of the corresponding node
        /// </summary>
        /// <param name="navigationPath"></param>
        private void AFAM_ExpandToWithoutShowScreen(string navigationPath)
        {
            // The lookup has already expanded the nodes on the path before the last one; this
            // expands the final node too, without selecting it or opening a screen.
            NavigatorTreeNode node = AFAM_FindTreeNode(navigationPath);
            if (node != null)
            {
                node.IsExpanded = true;
            }
        }
        /// <summary>
        /// Find the path corresponding to the node
        /// </summary>
        /// <param name="navigationPath"></param>
        /// <returns></returns>
        private NavigatorTreeNode AFAM_FindTreeNode(string navigationPath)
        {
            // Each token is searched with AFAM_FindChild, which looks through the whole subtree of
            // the current scope, so a token can match at any depth below the previous match; e.g.
            // for "A", separator, "B", A may be found anywhere, is expanded, and B is then looked
            // for anywhere beneath it.
            NavigatorTreeNode node = null;
            NavigatorTreeNodeCollection children = Children;
            string[] tokens = navigationPath.Split(new[] { PathSeparator });
            foreach (string token in tokens)
            {
                if (node != null)
                {
                    node.IsExpanded = true;
                    children = node.Children;
                }
                node = AFAM_FindChild(children, token);
                // When any token is not found the search stops and null is returned, even if
                // earlier tokens matched.
                if (node == null)
                {
                    break;
                }
            }
            return node;
        }
        /// <summary>
        /// Find Child node
        /// </summary>
        /// <param name="children"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected NavigatorTreeNode AFAM_FindChild(NavigatorTreeNodeCollection children, string key)
        {
            // A null collection yields null; otherwise the first node in preorder whose key equals
            // the given key is returned.
            if (children == null)
            {
                return null;
            }
            foreach (NavigatorTreeNode childNode in children)
            {
                if (childNode != null && childNode.KeyReadOnly == key)
                {
                    return childNode;
                }
                NavigatorTreeNode foundNode = AFAM_FindChild(childNode.Children, key);
                if (foundNode != null)
                {
                    return foundNode;
                }
            }
            return null;
        }

        #region InContextGuidence implementation
        /// <summary>
        /// Below this line implementation is for InContext Guidence Screen synchronization.
        /// </summary>
        /// <param name="screen"></param>
        public override bool SynchronizeWithScreen(ScreenContentControl screen)
        {
            // Only AFAM screen subjects are handled here: the Hysys shell's fluid package flag is
            // cleared and each root child is asked to expand to the screen, stopping at the first
            // that succeeds; every other case goes to the base class.
            if (screen.ScreenSubject is AFAMScreenSubject)
            {
                var shell = Container.Resolve<IShellMainWindow>();
                if(shell !=null && shell is HysysShellWindow)
                {
                    (shell as HysysShellWindow).IsUnderFluidPackage = false;
                }

                foreach (NavigatorTreeNode child in RootNode.Children)
                {
                    if(((SimpleNavigatorTreeNode)child).ExpandToScreen(screen))
                        return true;
                }
            }

            return base.SynchronizeWithScreen(screen);
        }
        /// <summary>
        ///  Perform the navigation and expand the node.
        /// </summary>
        /// <param name="navigationPath">navigationpath</param>
        /// <param name="options">show screen options</param>
        public override void NavigateTo(string navigationPath, ShowScreenOptions options)
        {
            // Unlike the AFAM methods, this path is split on '.', and each token is resolved by
            // HysysBrowserNode.FindChild starting from RootNode; a node that is not a
            // HysysBrowserNode, or a token that is not found, ends the call silently.
            if (string.IsNullOrEmpty(navigationPath))
            {
                return;
            }

            string[] tokens = navigationPath.Split('.');
            SimpleNavigatorTreeNode CurrentNode = RootNode;
            for (int i = 0; i < tokens.Length; ++i)
            {
                HysysBrowserNode childNode = CurrentNode as HysysBrowserNode;
                if (childNode != null)
                {
                    CurrentNode = childNode.FindChild(tokens[i]);
                }
                else
                {
                    return;
                }

                if (CurrentNode == null)
                {
                    return;
                }
                // Every node before the last one is expanded on the way, e.g. for "A.B.C" both A
                // and B are expanded.
                if (i != tokens.Length - 1)
                {
                    CurrentNode.IsExpanded = true;
                }
            }
            // The final node is expanded only when it has children, then selected and its screen
            // shown with the caller's options.
            if (CurrentNode.Children.Count > 0)
            {
                CurrentNode.IsExpanded = true;
            }
            if (CurrentNode != null)
            {
                CurrentNode.SetSelectedWithoutSideEffects(true);
                CurrentNode.ExecuteShowScreen(options);
            }
        }
        #endregion
    }
}
