

/*
 * Registers a caller-supplied type name as a stream analysis utility node. It sets both the
 * default form and results form ProgIDs to the ODF forms value.
 */
namespace RensaVex.Modules.HysysBrowser
{
	public static class ODFFormUtilStreamAnalysisBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog, string strNodeType)
		{
			var metadata = new BrowserUtilStreamAnalysisNodeMetadata(strNodeType)
			{
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                DefaultResultsFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
            };
            catalog.RegisterMetadata(metadata);
        }
	}
}
