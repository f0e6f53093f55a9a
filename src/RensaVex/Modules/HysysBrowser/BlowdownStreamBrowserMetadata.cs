

namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Registers the three blowdown stream types as stream nodes. These same type names are also
	/// registered as unit op nodes in BloStreamBrowserMetadata, which runs first, so these stand.
	/// </summary>
	public static class BlowdownStreamBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			var stream = new BrowserStreamNodeMetadata("BLOSTREAMOBJECT")
			{
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
            };
            catalog.RegisterMetadata(stream);

			 stream = new BrowserStreamNodeMetadata("BLOPRESSURESTREAMOBJECT")
			{
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
            };
            catalog.RegisterMetadata(stream);

			 stream = new BrowserStreamNodeMetadata("BLOMASSFLOWSTREAMOBJECT")
			{
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
            };
            catalog.RegisterMetadata(stream);
		}
	}
}
