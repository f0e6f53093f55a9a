
/*
 * Registers a block node for CATREFOPOBJECT that owns a sub-flowsheet, plus UnitOps and Streams
 * child nodes exposing that flowsheet's contents. The block is registered before its children,
 * whose ids derive from block.NodeId, for example CATREFOPOBJECT.UnitOps. The inner flowsheet
 * segment here is ".CatRef SubFlowsheet", shared by SpecialChildrenPath and both matching rules.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class ReformerBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {

            // Editing ".CatRef SubFlowsheet" here requires the same edit to the suffix in both
            // matching rules below.
            var block = new BrowserBlockNodeMetadata("CATREFOPOBJECT")
            {
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                HasSpecialChildren = true,
                HasSubFlowsheet = true,
                SpecialChildrenPath = new[] { ".CatRef SubFlowsheet.UnitOps", ".CatRef SubFlowsheet.Streams" }
            };
            catalog.RegisterMetadata(block);

            //UnitOps
            var unitOps = new BrowserNodeMetadata(block.NodeId + ".UnitOps")
            {
                Ordinal = 100,
                FormFilter = BrowserFormType.Mixed,
                IgnoreChildPaths = false,
                MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>
                {
                    new BrowserChildNodeMatchingRule
                    {
                        // Resolves to CATREFOPOBJECT.CatRef SubFlowsheet; the Always method
                        // attaches UnitOps under it without other conditions.
                        ParentNodeId = block.NodeId + ".CatRef SubFlowsheet",
                        MatchMethod = BrowserChildNodeMatchMethod.Always
                    }
                },
                RelativeDataPath = "UnitOps"
            };
            catalog.RegisterMetadata(unitOps);

            //Streams
            var streams = new BrowserNodeMetadata(block.NodeId + ".Streams")
            {
                Ordinal = 200,
                FormFilter = BrowserFormType.Mixed,
                IgnoreChildPaths = false,
                MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>
                {
                    new BrowserChildNodeMatchingRule
                    {
                        // Same parent id as UnitOps; ordinal 200 and the "Streams" data path are
                        // the only differences.
                        ParentNodeId = block.NodeId + ".CatRef SubFlowsheet",
                        MatchMethod=BrowserChildNodeMatchMethod.Always
                    }
                },
                RelativeDataPath = "Streams"
            };
            catalog.RegisterMetadata(streams);
        }
    }
}
