/*
 * Registers browser metadata for the TPSARTRAYSIZINGUTILITYOBJECT key through
 * ODFFormUtilEquipmentDesignBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines TPSARTraySizingUtil Specific objects.
	/// </summary>
	public static class TPSARTraySizingUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilEquipmentDesignBrowserMetadata.Register(catalog, "TPSARTRAYSIZINGUTILITYOBJECT");
		}
	}
}
