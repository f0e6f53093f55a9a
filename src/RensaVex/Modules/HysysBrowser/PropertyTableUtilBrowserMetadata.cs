/*
 * Registers browser metadata for the PROPERTYTABLEOBJECT key through
 * ODFFormUtilStreamAnalysisBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines PropertyTableUtil Specific objects.
	/// </summary>
	public static class PropertyTableUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilStreamAnalysisBrowserMetadata.Register(catalog, "PROPERTYTABLEOBJECT");
		}
	}
}
