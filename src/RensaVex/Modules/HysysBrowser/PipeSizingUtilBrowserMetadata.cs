/*
 * Registers browser metadata for the PIPESIZINGUTILITYOBJECT key through
 * ODFFormUtilEquipmentDesignBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines PipeSizingUtil Specific objects.
	/// </summary>
	public static class PipeSizingUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilEquipmentDesignBrowserMetadata.Register(catalog, "PIPESIZINGUTILITYOBJECT");
		}
	}
}
