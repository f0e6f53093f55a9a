/*
 * Registers the column operation as a block node with a sub-flowsheet. It also registers UnitOps
 * and Streams group nodes beneath that sub-flowsheet, following the same layout as the absorber.
 */
using System.Collections.ObjectModel;


namespace RensaVex.Modules.HysysBrowser
{
	public static class ColumnFlowsheetBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			// Both special children live under the sub-flowsheet, so SpecialChildrenPath entries
			// start with ".My SubFlowsheet".
			var column = new BrowserBlockNodeMetadata("COLUMNOPOBJECT")
			{
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
				HasSpecialChildren = true,
				HasSubFlowsheet = true,
                SpecialChildrenPath = new[] {".My SubFlowsheet.UnitOps", ".My SubFlowsheet.Streams"}
			};
            catalog.RegisterMetadata(column);

			// Group ids append ".UnitOps" or ".Streams" to the column NodeId. Ordinal 100 versus
			// 200 keeps unit ops listed before streams when sorted.
			var unitOps = new BrowserNodeMetadata(column.NodeId + ".UnitOps")
			{
				Ordinal = 100,
                FormFilter = BrowserFormType.Mixed,
                IgnoreChildPaths = false,
				MatchingRules = new Collection<BrowserChildNodeMatchingRule>
				{ new BrowserChildNodeMatchingRule
				{
					// Matching uses the Always method under the column's ".My SubFlowsheet" node,
					// and RelativeDataPath selects "UnitOps" or "Streams" data.
					ParentNodeId = column.NodeId + ".My SubFlowsheet",
					MatchMethod = BrowserChildNodeMatchMethod.Always
				}
				},
				RelativeDataPath = "UnitOps"
			};
			catalog.RegisterMetadata(unitOps);
				

			var streams = new BrowserNodeMetadata(column.NodeId + ".Streams")
			{
				Ordinal = 200,
                FormFilter = BrowserFormType.Mixed,
                IgnoreChildPaths = false,
				MatchingRules = new Collection<BrowserChildNodeMatchingRule>
				{ new BrowserChildNodeMatchingRule
				{
					ParentNodeId = column.NodeId + ".My SubFlowsheet",
					MatchMethod = BrowserChildNodeMatchMethod.Always
				}
				},
				RelativeDataPath = "Streams"
			};
			catalog.RegisterMetadata(streams);
		} 
	}
}
