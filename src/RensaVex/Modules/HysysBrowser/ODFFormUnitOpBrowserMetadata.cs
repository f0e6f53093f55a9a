

namespace RensaVex.Modules.HysysBrowser
{
    // Class for Browser Node Meta Data for Form type ODF UnitOp
    public static class ODFFormUnitOpBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog, string strNodeType)
		{
			var metadata = new BrowserBlockNodeMetadata(strNodeType)
			{
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
            };
            catalog.RegisterMetadata(metadata);
        }
	}
}
