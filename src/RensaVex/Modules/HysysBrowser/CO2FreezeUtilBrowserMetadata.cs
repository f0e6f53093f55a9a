/*
 * Registers browser metadata for the CO2FREEZEUTILITYOBJECT key through
 * ODFFormUtilStreamAnalysisBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines CO2FreezeUtil Specific objects.
	/// </summary>
	public static class CO2FreezeUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilStreamAnalysisBrowserMetadata.Register(catalog, "CO2FREEZEUTILITYOBJECT");
		}
	}
}
