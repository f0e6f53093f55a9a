/*
 * Defines a navigator node whose children are the properties-basis objects, such as component
 * lists, fluid packages and assays, whose status text equals this node's own Text. The node
 * watches "status" and "child_ids" on a fixed set of root paths. To find its children it collects
 * the child ids under each root, caches the combined list on the navigator root's view model, and
 * batch-reads each path's status to keep the matches. Opening the node shows no screen of its own.
 */
namespace BelneLia.RensaVex.Modules.HysysBrowser
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using BelneLia.RensaVex.Infrastructure;
    using BelneLia.AspenCxs;

    using global::RensaVex.Modules.HysysBrowser;


    /// <summary>
    /// Navigator Node for Properties status documentation
    /// </summary>
    public class HysysPropertiesStatusNode : HysysBrowserNode
    {
        /// <summary>
        /// The order here fixes the order of the cached child paths.
        /// </summary>
        static protected string[] rootPaths = new string[]{
            "Top.appModel.Basis.Component Lists",
            "Top.appModel.Basis.Fluid Packages",
            "Top.appModel.Basis.Oil Manager",
            "Top.appModel.FlowSheetObjects.Reactions",
            "Top.appModel.Basis.Component Maps",
            "Top.appModel.Basis.User Properties",
            "Top.appModel.Basis.Petroleum Assays"

        };
        /// <summary>
        /// Initializes a new instance of the <see cref="HysysPropertiesStatusNode"/> class.
        /// </summary>
        /// <param name="container">The unitiy container.</param>
        public HysysPropertiesStatusNode(IUnityContainer container)
            : base(container)
        {
            NavigationGroupKey = NavigationGroupKeys.PropertiesGroup;
        }

        public override void Initialize(HysysBrowserNode parent, BrowserNodeMetadata metadata, string dataPath, CxsBatchRequestData prefetchData)
        {
            base.Initialize(parent, metadata, dataPath, prefetchData);
            // Everything should have a status, so assume if it isn't set properly it isn't in the case recently.
            StatusCode = StatusStringToCode(Text);
            UpdateImage();
        }

        /// <summary>
        /// we don't have to show anything.
        /// </summary>
        public override bool HasScreenToShow()
        {
            return false;
        }
        protected override void SetupStatus()
        {
            _statusWatch = Provider.CreateWatch();
            foreach (string root in rootPaths)
            {

                _statusWatch.AddWatch(root, "status");
            }
            var dummy = _statusWatch.Values;
            _statusWatch.ValuesChanged += this._statusWatch_ValuesChanged;
            // The child watch is set up only under the same conditions in which GetChildPaths
            // returns anything.
            if (!NodeMetadata.IsLeafResolved && !NodeMetadata.IgnoreChildPaths)
            {

                _childWatch = Provider.CreateWatch();

                foreach (string root in rootPaths)
                {
                    _childWatch.AddWatch(root, "child_ids");
                }
                var dummy6 = _childWatch.Values;
                _childWatch.ValuesChanged += this._childWatch_ValuesChanged;
            }
        }

        /// <summary>
        ///   Return the list of child paths under this node.
        /// </summary>
        protected override string[] GetChildPaths()
        {
            if (NodeMetadata == null || NodeMetadata.IgnoreChildPaths || NodeMetadata.IsLeafResolved)
                return null;

            var doc = this.DocumentResolved;
            if (doc == null)
            {
                return null;
            }
            // The list is shared through the root view model, so the first node to compute it
            // fills the cache and later nodes reuse it. A null or empty cache is rebuilt.
            string[] paths = this.getRootNode().ParentViewModel.CurrentNodePaths;
            if (paths == null || paths.Count() == 0) 
            {

                var curLst = new List<string>();
                foreach (string root in rootPaths)
                {
                    var list = this.GetChildPaths(root);
                    curLst.AddRange(list);
                }
                paths = curLst.ToArray();
                this.getRootNode().ParentViewModel.CurrentNodePaths = paths;
            }

            if (paths == null || paths.Length == 0)
            {
                return null;
            }

            var getDataSet = new CxsBatchRequestData();
            foreach (var path in paths)
            {
                getDataSet.AddRequest(path, "status");
            }
            // Results come back in request order, so result[i] matches paths[i].
            var result = doc.Case.BatchGet(getDataSet);

            // Despite its name, this collects the paths whose status equals Text.
            var notMatchedPaths = new List<String>();
            for (int i = 0; i < result.Length; i++)
            {
                string[] strArray = CxsConverter.ValueToStringArray(result[i]);
                if (strArray != null && isSameStatus(strArray[0]))
                {
                    notMatchedPaths.Add(paths[i]);
                }
            }
            return notMatchedPaths.ToArray();
        }
        /// <summary>
        /// Returns an empty list for an empty path, a missing document or no child ids. Otherwise
        /// each child id is joined onto path via CxsPath.CombinePathAndId.
        /// </summary>
        public List<String> GetChildPaths(String path)
        {
            if (path.Length == 0)
            {
                return new List<string>();
            }

            var doc = this.DocumentResolved;
            if (doc == null)
            {
                return new List<string>();
            }

            var getDataSet = new CxsBatchRequestData();
            getDataSet.AddRequest(path, "child_ids");
            var result = doc.Case.BatchGet(getDataSet);

            var paths = new List<String>();
            var childIds = CxsConverter.ValueToStringArray(result[0]);
            if (childIds == null)
            {
                return new List<String>();
            }
           
            foreach (var childId in childIds)
            {
               
                string newPath = CxsPath.CombinePathAndId(path, childId);
                paths.Add(newPath);
            }
            return paths;

        }

       
        /// <summary>
        /// Exact string equality with Text; null never matches.
        /// </summary>
        private Boolean isSameStatus(String statusValue)
        {
            if (statusValue == null)
                return false;
            if (statusValue == Text)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Searches from the parent upward rather than from this node, and returns null when no
        /// ancestor is a HysysNavigatorRoot.
        /// </summary>
        private HysysNavigatorRoot getRootNode()
        {
            HysysBrowserNode outNode = this.Parent;
            while (outNode != null && outNode is HysysNavigatorRoot != true)
            {
                outNode = outNode.Parent;
            }
            return (HysysNavigatorRoot)outNode;
        }
    }
}
