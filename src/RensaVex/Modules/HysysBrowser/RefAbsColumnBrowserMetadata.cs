
/*
 * Registers a block node for REFLUXEDABSORBEROBJECT that owns a sub-flowsheet, plus UnitOps and
 * Streams child nodes exposing that flowsheet's contents. The block is registered before its
 * children, whose ids derive from block.NodeId, for example REFLUXEDABSORBEROBJECT.Streams. The
 * inner flowsheet segment is ".My SubFlowsheet", used in SpecialChildrenPath and in both matching
 * rules.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class RefAbsColumnBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {

            // The ".My SubFlowsheet" prefix here must match the suffix appended in both matching
            // rules below, or the children attach under another parent id.
            var block = new BrowserBlockNodeMetadata("REFLUXEDABSORBEROBJECT")
            {
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                HasSpecialChildren = true,
                HasSubFlowsheet = true,
                SpecialChildrenPath = new[] { ".My SubFlowsheet.UnitOps", ".My SubFlowsheet.Streams" }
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
                        // Resolves to REFLUXEDABSORBEROBJECT.My SubFlowsheet; the Always method
                        // attaches UnitOps there unconditionally.
                        ParentNodeId = block.NodeId + ".My SubFlowsheet",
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
                        // Same parent id as UnitOps; ordinal 200 and the "Streams" data path keep
                        // the two nodes distinct.
                        ParentNodeId = block.NodeId + ".My SubFlowsheet",
                        MatchMethod=BrowserChildNodeMatchMethod.Always
                    }
                },
                RelativeDataPath = "Streams"
            };
            catalog.RegisterMetadata(streams);
        }
    }
}
