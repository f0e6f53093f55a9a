namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Contains the browser node IDs that LinksBrowserDockContent is
    /// aware of.
    /// </summary>
    public static class StandardBrowserNodeIds
    {
        #region "Model Nodes IDs recognized by LinksBrowserDockContent"

        /// <summary>
        /// The root of the tree that LinksBrowserDockContent displays.
        /// </summary>
        public const string RootNodeId = "RootNode";

        /// <summary>
        /// The root of the properties environment.
        /// </summary>
        public const string PropertiesRootNodeId = "PropertiesRootNode";

        /// <summary>
        /// All of the unit operation root nodes are placed under here.
        /// </summary>
        public const string BlocksNodeId = "RootNode.UnitOps";

        /// <summary>
        /// All of the material stream root nodes are placed under here.
        /// </summary>
        public const string StreamsNodeId = "RootNode.Streams";

        /// <summary>
        /// All of the utilities root nodes are placed under here.
        /// </summary>
        public const string UtilsNodeId = "RootNode.Utilities";

        /// <summary>
        /// The workbook subflowsheet collection.
        /// </summary>
        public const string WorkbookNodeId = "RootNode.Workbook";

        /// <summary>
        /// The new stream analysis utility.
        /// </summary>
        public const string UtilsStrmAnalysisNodeId = "RootNode.Stream Analysis";

        /// <summary>
        /// The new flowsheet analysis utility.
        /// </summary>
        public const string UtilsModelAnalysisNodeId = "RootNode.Model Analysis";

        /// <summary>
        /// The new parameter analysis utility.
        /// </summary>
        public const string UtilsParameterAnalysisNodeId = "RootNode.Parameter Analysis";

        /// <summary>
        /// The new unitops analysis utility.
        /// </summary>
        public const string UtilsEquipmentDesignNodeId = "RootNode.Equipment Design";

        /// <summary>
        /// The root of the process data tables.
        /// </summary>
        public const string DBProcDataTableNodeId = "RootNode.Data Tables";

        /// <summary>
        /// The Strip Chart root for the readable/writeable properties tree.
        /// </summary>
        public const string DBStripChartsNodeId = "RootNode.Strip Charts";

        /// <summary>
        /// The Data Recorder root for the readable/writeable properties tree.
        /// </summary>
        public const string DBDataRecorderNodeId = "RootNode.Data Recorder";

        /// <summary>
        /// The Case Study root for the readable/writeable properties tree.
        /// </summary>
        public const string DBCaseStudiesNodeId = "RootNode.Case Studies";

        /// <summary>
        /// The Data Nodes for the readable/writeable properties tree
        /// </summary>
        public const string DataFitNodeId = "RootNode.Data Fits";

        /// <summary>
        /// The Economic Root for the readable/writeable properties tree
        /// </summary>
        public const string EconomicsNodeId = "RootNode.Economics";

        /// <summary>
        /// The node for fluid packages. All of the fluid package nodes are placed under this.
        /// </summary>
        public const string FkgsNodeId = "PropertiesRootNode.Fluid Packages";

        /// <summary>
        /// The node for component lists. All of the component list nodes are placed under this.
        /// </summary>
        public const string ClistsNodeId = "PropertiesRootNode.Components";

        /// <summary>
        /// The node for hypotheticals. All of the hypothetical components are placed under this.
        /// </summary>
        public const string HyposNodeId = "PropertiesRootNode.Hypotheticals";

        /// <summary>
        /// The node for reaction packages. All of the reaction package nodes are placed under this.
        /// </summary>
        public const string RxnManagerNodeId = "PropertiesRootNode.Reactions";

        /// <summary>
        /// The node for the oilmanager environment.
        /// </summary>
        public const string OilManagerNodeId = "PropertiesRootNode.OilManager";

        /// <summary>
        /// The node for the assay manager.
        /// </summary>
        public const string AssayManagerNodeId = "PropertiesRootNode.OilManager.AssayManager";

        /// <summary>
        /// The node for the blend manager.
        /// </summary>
        public const string BlendManagerNodeId = "PropertiesRootNode.OilManager.BlendManager";

        /// <summary>
        /// The node for user properties.
        /// </summary>
        public const string UserPropertyNodeId = "PropertiesRootNode.UserProperties";

        /// <summary>
        /// The node for component maps.
        /// </summary>
        public const string ComponentMapNodeId = "PropertiesRootNode.ComponentMaps";

        /// <summary>
        /// The node for the petroleum assay manager.
        /// </summary>
        public const string PetAssMgrNodeId = "PropertiesRootNode.PetAssMgr";
        #endregion
    }
}
