/*
 * Registers browser metadata for the BPTABLEUTILITYOBJECT key through
 * ODFFormUtilStreamAnalysisBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines BoilingPointUtil Specific objects.
	/// </summary>
	public static class BoilingPointUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilStreamAnalysisBrowserMetadata.Register(catalog, "BPTABLEUTILITYOBJECT");
		}
	}
}
