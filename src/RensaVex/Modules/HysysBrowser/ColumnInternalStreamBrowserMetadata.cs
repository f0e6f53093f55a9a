

namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Both internal stream type names are registered, so a column stream resolves to a stream node
	/// under either name.
	/// </summary>
	public static class ColumnInternalStreamBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			// This  type corresponds to the Column Internal Stream.  The map from type to stream corrects may change if more
			//  methods/methods for internal stream are added to Column OpModel.
			var stream1 = new BrowserStreamNodeMetadata("COLUMNINTSTREAMOBJECT")
			{
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
            };
            catalog.RegisterMetadata(stream1);
            // Default column internal stream node type name
            var stream2 = new BrowserStreamNodeMetadata("COLUMNINTRNLSTREAMOBJECT")
            {
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
            };
            catalog.RegisterMetadata(stream2);

        }

	}
}
