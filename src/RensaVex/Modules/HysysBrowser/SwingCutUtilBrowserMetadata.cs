/*
 * Registers browser metadata for the SWINGCUTUTILOBJECT key through
 * ODFFormUtilParameterAnalysisBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines SwingCutUtil Specific objects.
	/// </summary>
	public static class SwingCutUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilParameterAnalysisBrowserMetadata.Register(catalog, "SWINGCUTUTILOBJECT");
		}
	}
}
