/*
 * Registers browser metadata for the HYDRATEUTILITYOBJECT key through
 * ODFFormUtilStreamAnalysisBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines HydrateUtil Specific objects.
	/// </summary>
	public static class HydrateUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilStreamAnalysisBrowserMetadata.Register(catalog, "HYDRATEUTILITYOBJECT");
		}
	}
}
