/*
 * Builds one category node of the object browser, such as "Vessel" or "Reactor". Its children are
 * the unit operations of that category, taken from the main flowsheet's UnitOps and, recursively,
 * from template and column sub-flowsheets. All unit-operation paths are gathered once into the
 * view model's CurrentNodePaths and shared by every category node. Each node then asks the case
 * for all their types in one batch request and keeps the paths whose type belongs to its category.
 * Category membership is a static map from display text to a base type, widened lazily with that
 * type's derived types.
 */
namespace RensaVex.Modules.HysysBrowser
{
    using BelneLia.AspenCxs;
    using BelneLia.RensaVex.Infrastructure;
    using BelneLia.Visualisation.CommonShell;
    using System.Collections.Generic;
    using System.Linq;

    public class HysysObjectNode : HysysBrowserNode
    {
        /// <summary>
        /// All status and child watches and the unit-operation search start from this single path.
        /// </summary>
        protected static string[] _rootPaths = { "Top.appModel.FlowSheetObjects.UnitOps" };
        /// <summary>
        /// Keys are node display texts and values are base type names. isSameObjectType looks up
        /// this.Text here, so a node's text must be one of these keys.
        /// </summary>
        private static Dictionary<string, string> _filters = new Dictionary<string, string>
            {
                { "Vessel", "VesselFilterType" },
                { "Heat Transfer Equipment", "HeatTransferFilterType" },
                { "Rotating Equipment", "RotatingFilterType" },
                { "Piping Equipment", "PipingFilterType" },
                { "Solids Handling Operation", "SolidsHandlingFilterType" },
                { "Reactor", "ReactorFilterType" },
                { "Prebuilt Column", "PrebuiltColumnFilterType" },
                { "Short Cut Column", "ShortCutColumnFilterType" },
                { "Standard Sub-Flowsheet", "TemplateOpObject" },
                { "Logical Operation", "LogicalFilterType" },
                { "Extension Object", "ExtensionObjectType" },
                { "Flowsheet", "FlowShtObject" },
                { "Column Sub-Flowsheet", "ColumnOpObject" },
                { "User Unit Op","MLEUnitOpObject" },
                { "Upstream Operation","UpstreamOpFilterType" },
                { "RefSys Unit Op","RefinOpFilterType" }
            };

        /// <summary>
        /// The static cache is built once on first access and holds each base type together with
        /// its derived types. If the shell window is not a HysysShellWindow, it stays null and is
        /// retried on the next access.
        /// </summary>
        protected Dictionary<string, List<string>> filterTypes
        {
            get
            {
                if (_objectTypes == null)
                {
                    var ribbonWindow = this.UnityContainer.Resolve<IShellMainWindow>() as HysysShell.HysysShellWindow;
                    if (ribbonWindow != null)
                    {
                        _objectTypes = new Dictionary<string, List<string>>();
                        foreach (var filter in _filters)
                        {
                            var filterType = ribbonWindow.IAppSsn.GetDerivedTypes(filter.Value, false).ToList();
                            filterType.Add(filter.Value);
                            _objectTypes.Add(filter.Key, filterType);
                        }
                    }
                }

                return _objectTypes;
            }
        }

        private static Dictionary<string, List<string>> _objectTypes = null;

        public HysysObjectNode(IUnityContainer container)
            : base(container)
        {
            this.NavigationGroupKey = NavigationGroupKeys.SimulationGroup;
        }

        public override void Initialize(HysysBrowserNode parent, BrowserNodeMetadata metadata, string dataPath,
            CxsBatchRequestData prefetchData)
        {
            base.Initialize(parent, metadata, dataPath, prefetchData);
            // The status code is derived from the node's display text.
            this.StatusCode = this.StatusStringToCode(this.Text);

            this.UpdateImage();
        }

        public override bool HasScreenToShow()
        {
            // Category nodes never open a form of their own.
            return false;
        }

        /// <summary>
        /// Watches "status" on the root unit-operation path. It also watches "child_ids" when the
        /// node is not a resolved leaf and does not ignore child paths, so changes anywhere under
        /// UnitOps reach the change handlers.
        /// </summary>
        protected override void SetupStatus()
        {
            this._statusWatch = this.Provider.CreateWatch();
            foreach (string path in _rootPaths)
            {
                this._statusWatch.AddWatch(path, "status");
            }

            var dummy = this._statusWatch.Values;
            this._statusWatch.ValuesChanged += this._statusWatch_ValuesChanged;

            if (!this.NodeMetadata.IsLeafResolved && !this.NodeMetadata.IgnoreChildPaths)
            {
                this._childWatch = this.Provider.CreateWatch();
                foreach (string path in _rootPaths)
                {
                    this._childWatch.AddWatch(path, "child_ids");
                }

                dummy = this._childWatch.Values;
                this._childWatch.ValuesChanged += this._childWatch_ValuesChanged;
            }
        }

        protected override string[] GetChildPaths()
        {
            if (this.NodeMetadata == null || this.NodeMetadata.IgnoreChildPaths || this.NodeMetadata.IsLeafResolved)
            {
                return null;
            }

            var doc = this.DocumentResolved;
            if (doc == null)
            {
                return null;
            }
            // The shared path list is computed only when it is empty, then stored for every other
            // category node to reuse.
            string[] dataPaths = getRootNode().ParentViewModel.CurrentNodePaths;
            if (dataPaths == null || dataPaths.Length == 0)
            {
                var allPaths = new List<string>();
                foreach (var path in _rootPaths)
                {
                    var list = this.GetChildPaths(path);
                    allPaths.AddRange(list);
                }
                dataPaths = allPaths.ToArray();
                getRootNode().ParentViewModel.CurrentNodePaths = dataPaths;
            }

            if (dataPaths == null || dataPaths.Length == 0)
            {
                return null;
            }

            var query = new CxsBatchRequestData();
            foreach (var dataPath in dataPaths)
            {
                query.AddRequest(dataPath, "type");
            }

            // Results come back in request order, so results[i] is the type of dataPaths[i].
            object[] results = doc.Case.BatchGet(query);

            List<string> filteredPaths = new List<string>();
            for (var i = 0; i < results.Length; i++)
            {
                var resultType = CxsConverter.ValueToStringArray(results[i]);
                // Only the first element of each type result is tested against this category's
                // type list.
                if (resultType != null && isSameObjectType(resultType[0]))
                {
                    filteredPaths.Add(dataPaths[i]);
                }
            }

            return filteredPaths.ToArray();
        }

        private object GetNodeType(string Nodepath)
        {
            IHysysDocument doc = this.DocumentResolved;
            if (doc == null)
            {
                return null;
            }

            var query = new CxsBatchRequestData();
            query.AddRequest(Nodepath, "type");

            object[] result = doc.Case.BatchGet(query);
            if (result != null)
            {
                return result[0];
            }

            return null;
        }
        /// <summary>
        /// Returns the full paths of all unit operations under path. For a TemplateOpObject it also
        /// descends into its ".UnitOps", and for column objects into ".My SubFlowsheet.UnitOps".
        /// Nested paths are added before the path of the operation that contains them. An empty
        /// path, no document or a null child list gives an empty list.
        /// </summary>
        public List<string> GetChildPaths(string path)
        {
            if (path.Length == 0)
            {
                return new List<string>();
            }

            IHysysDocument doc = this.DocumentResolved;

            if (doc == null)
            {
                return new List<string>();
            }

            #region
            var query = new CxsBatchRequestData();
            query.AddRequest(path, "child_ids");

            List<string> dataPaths = new List<string>();
            string[] results = CxsConverter.ValueToStringArray(doc.Case.BatchGet(query)[0]);
            if (results == null)
                return new List<string>();
            foreach (var result in results)
            {
                var dataPath = CxsPath.CombinePathAndId(path, result);
                var nodeType = GetNodeType(dataPath);

                if (nodeType.Equals("TemplateOpObject"))
                {
                    var childs = this.GetChildPaths(dataPath + ".UnitOps");
                    dataPaths.AddRange(childs);
                }
                else if (columnObjects.Contains(nodeType))
                {
                    var childs = this.GetChildPaths(dataPath + ".My SubFlowsheet.UnitOps");
                    dataPaths.AddRange(childs);
                }


                dataPaths.Add(dataPath);
            }
            return dataPaths;
            #endregion
        }
        private bool isSameObjectType(string typeValue)
        {
            if (typeValue == null)
            {
                return false;
            }

            if (this.filterTypes[this.Text].Contains(typeValue))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Climbs the parent chain until it reaches a HysysNavigatorRoot, whose view model holds
        /// the shared path cache.
        /// </summary>
        private HysysNavigatorRoot getRootNode()
        {
            HysysBrowserNode root = this.Parent as HysysBrowserNode;
            while (true)
            {
                if (root is HysysNavigatorRoot)
                {
                    return (HysysNavigatorRoot)root;
                }
                root = root.Parent as HysysBrowserNode;
            }

        }

    }
}
