/*
 * Registers browser metadata for the DATARECONOBJECT key by passing the catalog to the shared
 * ODFFormUtilModelAnalysisBrowserMetadata.Register helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Defines <see cref="BelneLia.RensaVex.Modules.HysysBrowser.ODFModelAnalysisUtil.OdfDataReconUtil.DataReconUtil"/> Specific objects.
    /// </summary>
    public static class DetaReconUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilModelAnalysisBrowserMetadata.Register(catalog, "DATARECONOBJECT");
		}
	}
}
