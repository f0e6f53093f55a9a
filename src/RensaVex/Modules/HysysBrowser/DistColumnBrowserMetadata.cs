
/*
 * Registers DISTILLATIONOBJECT as a block that has a subflowsheet and special children, then adds
 * two child nodes, UnitOps and Streams, whose matching rules name a ".My SubFlowsheet" node under
 * the block as their parent. The block's NodeId is read to build each child id and each rule's
 * parent id. UnitOps carries Ordinal 100 and Streams 200.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class DistColumnBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            BrowserBlockNodeMetadata blockMetaData = new BrowserBlockNodeMetadata("DISTILLATIONOBJECT")
            {
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                HasSpecialChildren = true,
                HasSubFlowsheet = true,
                SpecialChildrenPath = new string[] { ".My SubFlowsheet.UnitOps", ".My SubFlowsheet.Streams" }
            };

            catalog.RegisterMetadata(blockMetaData);

            BrowserNodeMetadata nodeMetaData1 = new BrowserNodeMetadata(blockMetaData.NodeId + ".UnitOps")
            {
                Ordinal = 100,
                FormFilter = BrowserFormType.Mixed,
                IgnoreChildPaths = false,
                MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>()
                {
                    new BrowserChildNodeMatchingRule
                    {
                        // This parent id is the block's NodeId followed by ".My SubFlowsheet".
                        // That is the same segment that opens both SpecialChildrenPath entries, so
                        // renaming one without the other breaks the textual match between them.
                        ParentNodeId = blockMetaData.NodeId + ".My SubFlowsheet",
                        MatchMethod  = BrowserChildNodeMatchMethod.Always
                    }
                },
                RelativeDataPath = @"UnitOps",
            };

            catalog.RegisterMetadata(nodeMetaData1);

            // This node matches the UnitOps node except for its id suffix, Ordinal 200 and
            // RelativeDataPath "Streams".
            BrowserNodeMetadata nodeMetaData2 = new BrowserNodeMetadata(blockMetaData.NodeId + ".Streams")
            {
                Ordinal = 200,
                FormFilter = BrowserFormType.Mixed,
                IgnoreChildPaths = false,
                MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>()
                {
                    new BrowserChildNodeMatchingRule
                    {
                        ParentNodeId = blockMetaData.NodeId + ".My SubFlowsheet",
                        MatchMethod  = BrowserChildNodeMatchMethod.Always
                    }
                },
                RelativeDataPath = @"Streams"
            };
            catalog.RegisterMetadata(nodeMetaData2);
        }
    }
}
