

/*
 * Registers a caller-supplied type name as a model analysis utility node. Both the default form
 * and the results form use the same ODF forms ProgID.
 */
namespace RensaVex.Modules.HysysBrowser
{
	public static class ODFFormUtilModelAnalysisBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog, string strNodeType)
		{
			var metadata = new BrowserUtilModelAnalysisNodeMetadata(strNodeType)
			{
                FormFilter = BrowserFormType.Mixed,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                DefaultResultsFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
            };
            catalog.RegisterMetadata(metadata);
        }
	}

}
