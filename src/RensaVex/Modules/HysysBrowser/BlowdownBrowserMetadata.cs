/*
 * Registers the blowdown operation in the catalog as a block node with a sub-flowsheet. It also
 * registers Streams and UnitOps group nodes that appear beneath that sub-flowsheet.
 */
using System.Collections.ObjectModel;


namespace RensaVex.Modules.HysysBrowser
{
	public static class BlowdownBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			// SpecialChildrenPath points at the sub-flowsheet's UnitOps and Streams branches,
			// which supply this node's special children.
			var blowdown = new BrowserBlockNodeMetadata("BLOWDOWNOPOBJECT")
			{
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
				HasSubFlowsheet = true,
				HasSpecialChildren = true,
                SpecialChildrenPath = new[] { ".My SubFlowsheet.UnitOps", ".My SubFlowsheet.Streams" }
			};
			catalog.RegisterMetadata(blowdown);

			// Streams is registered before UnitOps here. Its Ordinal of 200 against 100 still
			// places it after UnitOps wherever siblings are ordered by Ordinal.
			var streams = new BrowserNodeMetadata(blowdown.NodeId + ".Streams")
			{
				Ordinal = 200,
                FormFilter = BrowserFormType.Mixed,
                IgnoreChildPaths = false,
				MatchingRules = new Collection<BrowserChildNodeMatchingRule>
				{ new BrowserChildNodeMatchingRule
				{
					// Each group matches under the blowdown's ".My SubFlowsheet" node with the
					// Always method, and its id is the blowdown NodeId plus ".Streams" or
					// ".UnitOps".
					ParentNodeId = blowdown.NodeId + ".My SubFlowsheet",
					MatchMethod = BrowserChildNodeMatchMethod.Always
				}
				},
				RelativeDataPath = "Streams"
			};
			catalog.RegisterMetadata(streams);

			var unitOps = new BrowserNodeMetadata(blowdown.NodeId + ".UnitOps")
			{
				Ordinal = 100,
                FormFilter = BrowserFormType.Mixed,
                IgnoreChildPaths = false,
				MatchingRules = new Collection<BrowserChildNodeMatchingRule>
				{ new BrowserChildNodeMatchingRule
				{
					ParentNodeId = blowdown.NodeId + ".My SubFlowsheet",
					MatchMethod = BrowserChildNodeMatchMethod.Always
				}
				},
				RelativeDataPath = "UnitOps"
			};
			catalog.RegisterMetadata(unitOps);


		}
	}
}
