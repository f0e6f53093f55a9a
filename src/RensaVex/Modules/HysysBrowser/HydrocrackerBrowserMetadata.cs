
/*
 * Registers a block node for HCROPOBJECT that owns a sub-flowsheet, plus UnitOps and Streams child
 * nodes exposing that flowsheet's contents. The block is registered first, and both child ids come
 * from block.NodeId, giving HCROPOBJECT.UnitOps and HCROPOBJECT.Streams. The inner flowsheet
 * segment here is ".Reactor Section Advanced", used both in SpecialChildrenPath and in the
 * matching rules.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class HydrocrackerBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            // Editing the ".Reactor Section Advanced" segment here requires the same edit in both
            // matching rules below, since they build the parent id from it.
            var block = new BrowserBlockNodeMetadata("HCROPOBJECT")
            {
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                HasSpecialChildren = true,
                HasSubFlowsheet = true,
                SpecialChildrenPath = new[] { ".Reactor Section Advanced.UnitOps", ".Reactor Section Advanced.Streams" }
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
                        // Resolves to HCROPOBJECT.Reactor Section Advanced; with the Always
                        // method, UnitOps is attached there with no other condition.
                        ParentNodeId = block.NodeId + ".Reactor Section Advanced",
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
                        // the nodes apart.
                        ParentNodeId = block.NodeId + ".Reactor Section Advanced",
                        MatchMethod=BrowserChildNodeMatchMethod.Always
                    }
                },
                RelativeDataPath = "Streams"
            };
            catalog.RegisterMetadata(streams);
        }
    }
}
