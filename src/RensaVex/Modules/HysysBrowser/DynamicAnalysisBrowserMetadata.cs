
/*
 * Registers DYNAMICTEMPLATEOPOBJECT as a block with special children, then adds Streams and
 * UnitOps child nodes. Their matching rules name the block's NodeId plus ".My SubFlowsheet" as
 * parent, and that segment also opens both SpecialChildrenPath entries. Unlike the distillation
 * and fractionator registrations, HasSubFlowsheet is set to false here, although the child rules
 * still refer to a ".My SubFlowsheet" parent. Both child ids and both parent ids are built from
 * the block's NodeId.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class DynamicAnalysisBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            BrowserBlockNodeMetadata blockMetaData = new BrowserBlockNodeMetadata("DYNAMICTEMPLATEOPOBJECT")
            {
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                HasSubFlowsheet = false,
                HasSpecialChildren = true,
                SpecialChildrenPath = new string[] { ".My SubFlowsheet.UnitOps", ".My SubFlowsheet.Streams" }
            };

            catalog.RegisterMetadata(blockMetaData);

            // Streams is registered before UnitOps here, even though its Ordinal (200) is higher
            // than UnitOps's (100). The two values are what differ between the nodes, not the
            // order in which they are registered.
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
                        // Keep this parent id in step with the Streams rule and with the
                        // SpecialChildrenPath prefix. All three rely on the same ".My
                        // SubFlowsheet" segment.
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
