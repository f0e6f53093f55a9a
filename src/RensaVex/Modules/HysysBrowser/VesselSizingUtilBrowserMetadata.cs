/*
 * Registers browser metadata for the VESSELSIZINGOBJECT key through
 * ODFFormUtilEquipmentDesignBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines VesselSizingUtil Specific objects.
	/// </summary>
	public static class VesselSizingUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilEquipmentDesignBrowserMetadata.Register(catalog, "VESSELSIZINGOBJECT");
		}
	}
}
