/*
 * Registers browser metadata for the CRITICALPROPERTYUTILITYOBJECT key through
 * ODFFormUtilStreamAnalysisBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines CriticalPropUtil Specific objects.
	/// </summary>
	public static class CriticalPropUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilStreamAnalysisBrowserMetadata.Register(catalog, "CRITICALPROPERTYUTILITYOBJECT");
		}
	}
}
