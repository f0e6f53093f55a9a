
/*
 * Registers SRUOPOBJECT as a block that has a subflowsheet and special children, then adds Streams
 * and UnitOps child nodes. Their matching rules name the block's NodeId plus ".My SubFlowsheet" as
 * parent. The settings match the distillation and fractionator registrations, but the Streams node
 * is registered first. Each child id and parent id is built from the block's NodeId.
 */
namespace RensaVex.Modules.HysysBrowser
{
    class SRUSubFlowsheetBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            BrowserBlockNodeMetadata blockMetaData = new BrowserBlockNodeMetadata("SRUOPOBJECT")
            {
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                HasSpecialChildren = true,
                HasSubFlowsheet = true,
                SpecialChildrenPath = new string[] { ".My SubFlowsheet.UnitOps", ".My SubFlowsheet.Streams" }
            };

            catalog.RegisterMetadata(blockMetaData);

            // Streams is registered ahead of UnitOps even though its Ordinal (200) is higher than
            // UnitOps's (100).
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
                        MatchMethod = BrowserChildNodeMatchMethod.Always
                    }
                },
                RelativeDataPath = @"Streams"
            };
            catalog.RegisterMetadata(nodeMetaData2);

            BrowserNodeMetadata nodeMetaData1 = new BrowserNodeMetadata(blockMetaData.NodeId + ".UnitOps")
            {
                Ordinal = 100,
                FormFilter = BrowserFormType.Mixed,
                IgnoreChildPaths = false,
                MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>()
                {
                    new BrowserChildNodeMatchingRule
                    {
                        // This parent id shares the ".My SubFlowsheet" segment with the Streams
                        // rule and with both SpecialChildrenPath entries, so all of them must be
                        // renamed together.
                        ParentNodeId = blockMetaData.NodeId + ".My SubFlowsheet",
                        MatchMethod  = BrowserChildNodeMatchMethod.Always
                    }
                },
                RelativeDataPath = @"UnitOps"
            };

            catalog.RegisterMetadata(nodeMetaData1);
        }
    }
}
