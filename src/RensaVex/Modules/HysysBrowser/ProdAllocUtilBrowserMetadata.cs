/*
 * Registers browser metadata for the PRODUCTIONALLOCATIONUTILOBJECT key through
 * ODFFormUtilModelAnalysisBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines ProdAllocUtil Specific objects.
	/// </summary>
	public static class ProdAllocUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilModelAnalysisBrowserMetadata.Register(catalog, "PRODUCTIONALLOCATIONUTILOBJECT");
		}
	}
}
