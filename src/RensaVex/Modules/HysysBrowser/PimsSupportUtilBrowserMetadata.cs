/*
 * Registers browser metadata for the LPDATAGENUTILOBJECT key through
 * ODFFormUtilParameterAnalysisBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Defines PimsSupportLPDataGenUtil Specific objects.
    /// </summary>
    public static class PimsSupportUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilParameterAnalysisBrowserMetadata.Register(catalog, "LPDATAGENUTILOBJECT");
		}
	}
}
