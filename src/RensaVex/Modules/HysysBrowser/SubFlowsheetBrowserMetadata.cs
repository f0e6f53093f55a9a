
/*
 * Registers a block node for TEMPLATEOPOBJECT, a sub-flowsheet block, and three child nodes under
 * it: Streams, UnitOps and Workbook. Unlike the column and reactor blocks, it sets no special
 * children path, and each child's matching rule names block.NodeId itself as parent, so the
 * children hang directly under the block rather than under a nested flowsheet id. The block is
 * registered first; each child id is block.NodeId plus a suffix, such as
 * TEMPLATEOPOBJECT.Workbook, so renaming the block's key renames all three.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SubFlowsheetBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            // HasSpecialChildren and SpecialChildrenPath are left at their defaults here, which
            // matches the child rules below using the bare block id as parent.
            var block = new BrowserBlockNodeMetadata("TEMPLATEOPOBJECT")
            {
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                HasSubFlowsheet = true
            };
            catalog.RegisterMetadata(block);

            // Streams gets ordinal 200, UnitOps 100 and Workbook 30, so these three values fix the
            // relative order of the nodes regardless of the order they are registered in.
            var streams = new BrowserNodeMetadata(block.NodeId + ".Streams")
            {
                Ordinal = 200,
                FormFilter = BrowserFormType.Mixed,
                IgnoreChildPaths = false,
                MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>
                {
                    new BrowserChildNodeMatchingRule
                    {
                        // Parent is TEMPLATEOPOBJECT itself, with no flowsheet segment appended.
                        ParentNodeId = block.NodeId,
                        MatchMethod = BrowserChildNodeMatchMethod.Always
                    }
                },
                RelativeDataPath = "Streams"
            };
            catalog.RegisterMetadata(streams);

            var unitOps = new BrowserNodeMetadata(block.NodeId + ".UnitOps")
            {
                Ordinal = 100,
                FormFilter = BrowserFormType.Mixed,
                IgnoreChildPaths = false,
                MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>
                {
                    new BrowserChildNodeMatchingRule
                    {
                        //Match children of nodes with this parentnodeId
                        ParentNodeId = block.NodeId,
                        //Uses the Always Match Method
                        MatchMethod = BrowserChildNodeMatchMethod.Always
                    }
                },
                RelativeDataPath = "UnitOps"
            };
            catalog.RegisterMetadata(unitOps);

            // Workbook differs from the other two children: it keys children by their type,
            // carries its own default form ProgID, disallows actions and ignores child paths.
            var workbook = new BrowserNodeMetadata(block.NodeId + ".Workbook")
            {
                Ordinal = 30,
                UseChildTypeAsDefaultKey = true,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                FormFilter = BrowserFormType.Mixed,
                IsActionAllowed = false,
                MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>
                {
                    new BrowserChildNodeMatchingRule
                    {
                        // Like the other two rules, this one attaches the node directly under
                        // TEMPLATEOPOBJECT whenever that parent is present.
                        ParentNodeId = block.NodeId,
                        MatchMethod = BrowserChildNodeMatchMethod.Always
                    }
                },
                RelativeDataPath = "Workbook",
                IgnoreChildPaths = true
            };
            catalog.RegisterMetadata(workbook);
        }
    }
}
