
/*
 * Registers browser metadata for the HPUOPOBJECT unit operation: a block node with a sub-flowsheet
 * and special children, plus two child nodes for the nested Reactor Section Advanced assembly's
 * unit ops and streams. Both child node IDs and their parent IDs are built from the block node's
 * NodeId, so renaming it moves all three together.
 */
namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Registration for HPU (Residue) unit-operation metadata in the HYSYS browser pipeline.
    /// Includes special children for the nested Reactor Section Advanced assembly.
    /// </summary>
    public static class ResidHydroprocessorBrowserMetaData
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            BrowserBlockNodeMetadata unitOpBlockNode;
            BrowserNodeMetadata residUnitOpNode;
            BrowserNodeMetadata residStreamNode;

            // The two SpecialChildrenPath entries end in the same segments, UnitOps and Streams,
            // that the two child nodes below use as their RelativeDataPath.
            unitOpBlockNode = new BrowserBlockNodeMetadata("HPUOPOBJECT")
            {
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                HasSpecialChildren = true,
                HasSubFlowsheet = true,
                SpecialChildrenPath = new[]
                {
                    @".Reactor Section Advanced.UnitOps",
                    @".Reactor Section Advanced.Streams"
                }
            };

            catalog.RegisterMetadata(unitOpBlockNode);

            // This node's ID becomes "HPUOPOBJECT.UnitOps". Ordinal 100, against 200 on the
            // streams node, sets the order of the two siblings.
            residUnitOpNode = new BrowserNodeMetadata(unitOpBlockNode.NodeId + ".UnitOps")
            {
                Ordinal = 100,
                FormFilter = BrowserFormType.Mixed,
                IgnoreChildPaths = false,
                MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>
                {
                    new BrowserChildNodeMatchingRule
                    {
                        // Resolves to "HPUOPOBJECT.Reactor Section Advanced", so the node hangs
                        // under the nested assembly rather than directly under the block node.
                        ParentNodeId = unitOpBlockNode.NodeId + ".Reactor Section Advanced",
                        MatchMethod = BrowserChildNodeMatchMethod.Always
                    }
                },
                RelativeDataPath = @"UnitOps"
            };

            catalog.RegisterMetadata(residUnitOpNode);

            residStreamNode = new BrowserNodeMetadata(
                unitOpBlockNode.NodeId + ".Streams")
            {
                Ordinal = 200,
                FormFilter = BrowserFormType.Mixed,
                IgnoreChildPaths = false,
                MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>
                {
                    new BrowserChildNodeMatchingRule
                    {
                        // Uses the same parent ID as the unit-ops rule, making streams a sibling
                        // of unit ops under the assembly.
                        ParentNodeId = unitOpBlockNode.NodeId + ".Reactor Section Advanced",
                        MatchMethod = BrowserChildNodeMatchMethod.Always
                    }
                },
                RelativeDataPath = @"Streams"
            };

            catalog.RegisterMetadata(residStreamNode);
        }
    }
}
