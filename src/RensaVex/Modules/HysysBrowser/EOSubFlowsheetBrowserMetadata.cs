
/*
 * Registers two block types, HYSYSEOTEMPLATEOPOBJECT and EOTEMPLATEOPOBJECT, with identical
 * settings. Each block has a subflowsheet and gets three child nodes: Streams, UnitOps and
 * Workbook. Unlike the column registrations, no special children are declared. Every matching rule
 * names the block's own NodeId as parent rather than a ".My SubFlowsheet" node beneath it. Each
 * block is registered before its children, and the children's ids and parent ids are built from
 * that block's NodeId.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class EOSubFlowsheetBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            // HasSpecialChildren and SpecialChildrenPath are left unset on this block, so they
            // keep whatever values BrowserBlockNodeMetadata starts with.
            BrowserBlockNodeMetadata blockMetaData = new BrowserBlockNodeMetadata("HYSYSEOTEMPLATEOPOBJECT")
            {
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                HasSubFlowsheet = true,
            };
            catalog.RegisterMetadata(blockMetaData);

            // Of the three children, Streams has the highest Ordinal (200); UnitOps has 100 and
            // Workbook has 30.
            BrowserNodeMetadata nodeMetaData = new BrowserNodeMetadata(blockMetaData.NodeId + ".Streams")
            {
                Ordinal = 200,
                FormFilter = BrowserFormType.Mixed,
                IgnoreChildPaths = false,
                MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>()
                {
                    new BrowserChildNodeMatchingRule
                    {
                        // The parent id is the block's NodeId itself, with no ".My SubFlowsheet"
                        // segment appended as in the column registrations.
                        ParentNodeId = blockMetaData.NodeId,
                        MatchMethod  = BrowserChildNodeMatchMethod.Always
                    }
                },
                RelativeDataPath = @"Streams"
            };
            catalog.RegisterMetadata(nodeMetaData);

            BrowserNodeMetadata nodeMetaData2 = new BrowserNodeMetadata(blockMetaData.NodeId + ".UnitOps")
            {
                Ordinal = 100,
                FormFilter = BrowserFormType.Mixed,
                IgnoreChildPaths = false,
                MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>()
                {
                    new BrowserChildNodeMatchingRule
                    {
                        ParentNodeId = blockMetaData.NodeId,
                        MatchMethod  = BrowserChildNodeMatchMethod.Always
                    }
                },
                RelativeDataPath = @"UnitOps"
            };
            catalog.RegisterMetadata(nodeMetaData2);

            // The Workbook node differs from its siblings in four ways. It carries its own
            // DefaultFormProgId, sets UseChildTypeAsDefaultKey, turns IsActionAllowed off, and
            // sets IgnoreChildPaths to true where Streams and UnitOps set it to false.
            BrowserNodeMetadata nodeMetaData3 = new BrowserNodeMetadata(blockMetaData.NodeId + ".Workbook")
            {
                Ordinal = 30,
                UseChildTypeAsDefaultKey = true,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                FormFilter = BrowserFormType.Mixed,
                IsActionAllowed = false,
                MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>()
                {
                    new BrowserChildNodeMatchingRule
                    {
                        ParentNodeId = blockMetaData.NodeId,
                        MatchMethod  = BrowserChildNodeMatchMethod.Always
                    }
                },
                RelativeDataPath = @"Workbook",
                IgnoreChildPaths = true
            };
            catalog.RegisterMetadata(nodeMetaData3);


            // This second block repeats the first block's settings and child layout under
            // EOTEMPLATEOPOBJECT. The two groups are written out separately, so a change to one is
            // not picked up by the other, and both must be edited together to stay alike.
            BrowserBlockNodeMetadata blockMetaData2 = new BrowserBlockNodeMetadata("EOTEMPLATEOPOBJECT")
            {
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                HasSubFlowsheet = true,
            };
            catalog.RegisterMetadata(blockMetaData2);

            // Child ids and parent ids from here on use blockMetaData2.NodeId. Pointing any of
            // them at blockMetaData would tie them to the first block's id instead.
            BrowserNodeMetadata nodeMetaData4 = new BrowserNodeMetadata(blockMetaData2.NodeId + ".Streams")
            {
                Ordinal = 200,
                FormFilter = BrowserFormType.Mixed,
                IgnoreChildPaths = false,
                MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>()
                {
                    new BrowserChildNodeMatchingRule
                    {
                        ParentNodeId = blockMetaData2.NodeId,
                        MatchMethod  = BrowserChildNodeMatchMethod.Always
                    }
                },
                RelativeDataPath = @"Streams"
            };
            catalog.RegisterMetadata(nodeMetaData4);

            BrowserNodeMetadata nodeMetaData5 = new BrowserNodeMetadata(blockMetaData2.NodeId + ".UnitOps")
            {
                Ordinal = 100,
                FormFilter = BrowserFormType.Mixed,
                IgnoreChildPaths = false,
                MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>()
                {
                    new BrowserChildNodeMatchingRule
                    {
                        ParentNodeId = blockMetaData2.NodeId,
                        MatchMethod  = BrowserChildNodeMatchMethod.Always
                    }
                },
                RelativeDataPath = @"UnitOps"
            };
            catalog.RegisterMetadata(nodeMetaData5);

            // This Workbook node repeats the first block's Workbook settings: Ordinal 30,
            // UseChildTypeAsDefaultKey, actions disallowed and IgnoreChildPaths true.
            BrowserNodeMetadata nodeMetaData6 = new BrowserNodeMetadata(blockMetaData2.NodeId + ".Workbook")
            {
                Ordinal = 30,
                UseChildTypeAsDefaultKey = true,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                FormFilter = BrowserFormType.Mixed,
                IsActionAllowed = false,
                MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>()
                {
                    new BrowserChildNodeMatchingRule
                    {
                        ParentNodeId = blockMetaData2.NodeId,
                        MatchMethod  = BrowserChildNodeMatchMethod.Always
                    }
                },
                RelativeDataPath = @"Workbook",
                IgnoreChildPaths = true
            };
            catalog.RegisterMetadata(nodeMetaData6);
        }
    }
}
