/*
 * Registers browser metadata for the PIPESIZINGUTILITYMANAGEROBJECT key through
 * ODFFormUtilEquipmentDesignBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines PipeSizingUtilMgr Specific objects.
	/// </summary>
	public static class PipeSizingUtilMgrBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilEquipmentDesignBrowserMetadata.Register(catalog, "PIPESIZINGUTILITYMANAGEROBJECT");
		}
	}
}
