/*
 * Registers browser metadata for the ACOLPLUSDESIGNUTILOBJECT key through
 * ODFFormUtilEquipmentDesignBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines AirCooledDesignUtil Specific objects.
	/// </summary>
	public static class AirCooledDesignUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilEquipmentDesignBrowserMetadata.Register(catalog, "ACOLPLUSDESIGNUTILOBJECT");
		}
	}
}
