

/*
 * Registers a caller-supplied type name as an equipment design utility node. Unlike the unit op
 * helper, it also sets the results form ProgID to the same ODF forms value.
 */
namespace RensaVex.Modules.HysysBrowser
{
	public static class ODFFormUtilEquipmentDesignBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog, string strNodeType)
		{
			var metadata = new BrowserUtilEquipmentDesignNodeMetadata(strNodeType)
			{
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                DefaultResultsFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
            };
            catalog.RegisterMetadata(metadata);
        }
	}
}
