

/*
 * Registers a caller-supplied type name as a parameter analysis utility node. The default and
 * results form ProgIDs are both the ODF forms value.
 */
namespace RensaVex.Modules.HysysBrowser
{
	public static class ODFFormUtilParameterAnalysisBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog, string strNodeType)
		{
			var metadata = new BrowserUtilParameterAnalysisNodeMetadata(strNodeType)
			{
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                DefaultResultsFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
            };
            catalog.RegisterMetadata(metadata);
        }
	}
}
