/*
 * Registers browser metadata for the PMUTILOBJECT key through
 * ODFFormUtilParameterAnalysisBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines ParametricUtil Specific objects.
	/// </summary>
	public static class ParametricUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilParameterAnalysisBrowserMetadata.Register(catalog, "PMUTILOBJECT");
		}
	}
}
