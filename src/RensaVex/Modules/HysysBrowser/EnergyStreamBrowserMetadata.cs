

/*
 * Registers ENERGYSTREAMOBJECT as a stream node rather than a block node, with the mixed form
 * filter and the ODF form ProgID.
 */
namespace RensaVex.Modules.HysysBrowser
{
	public static class EnergyStreamBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			var stream = new BrowserStreamNodeMetadata("ENERGYSTREAMOBJECT")
			{
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
            };
            catalog.RegisterMetadata(stream);
		}
	}
}
