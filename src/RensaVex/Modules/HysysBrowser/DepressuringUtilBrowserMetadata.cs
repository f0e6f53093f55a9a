/*
 * Registers browser metadata for the DYNAMICSDEPRESSURINGOBJECT key through
 * ODFFormUtilEquipmentDesignBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines DepressuringUtil Specific objects.
	/// </summary>
	public static class DepressuringUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilEquipmentDesignBrowserMetadata.Register(catalog, "DYNAMICSDEPRESSURINGOBJECT");
		}
	}
}
