/*
 * Registers browser metadata for the TRAYSIZINGUTILITYOBJECT key through
 * ODFFormUtilEquipmentDesignBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines TraySizingUtil Specific objects.
	/// </summary>
	public static class TraySizingUtilBrowserMetadata
    {
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilEquipmentDesignBrowserMetadata.Register(catalog, "TRAYSIZINGUTILITYOBJECT");
		}

	}
}
