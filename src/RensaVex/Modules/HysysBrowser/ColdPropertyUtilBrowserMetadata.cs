/*
 * Registers browser metadata for the COLDPROPERTYUTILITYOBJECT key through
 * ODFFormUtilStreamAnalysisBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines ColdPropertyUtil Specific objects.
	/// </summary>
	public static class ColdPropertyUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilStreamAnalysisBrowserMetadata.Register(catalog, "COLDPROPERTYUTILITYOBJECT");
		}
	}
}
