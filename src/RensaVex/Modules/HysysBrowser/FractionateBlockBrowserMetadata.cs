
/*
 * Registers FRACTOPOBJECT as a block that has a subflowsheet and special children, then adds
 * UnitOps and Streams child nodes. Their matching rules name a ".My SubFlowsheet" node under the
 * block as their parent. The settings match the distillation registration apart from the type key.
 * The block's NodeId is read to build each child id and each rule's parent id, and UnitOps carries
 * Ordinal 100 while Streams carries 200.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class FractionateBlockBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            BrowserBlockNodeMetadata blockMetaData = new BrowserBlockNodeMetadata("FRACTOPOBJECT")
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
                        // This parent id is the block's NodeId followed by ".My SubFlowsheet", the
                        // segment that also opens both SpecialChildrenPath entries, so the two
                        // must change together.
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
