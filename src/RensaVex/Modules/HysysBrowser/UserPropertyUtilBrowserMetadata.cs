/*
 * Registers browser metadata for the USERPROPERTYUTILITYOBJECT key through
 * ODFFormUtilStreamAnalysisBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines UserPropertyUtil Specific objects.
	/// </summary>
	public static class UserPropertyUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilStreamAnalysisBrowserMetadata.Register(catalog, "USERPROPERTYUTILITYOBJECT");
		}
	}
}
