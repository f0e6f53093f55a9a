/*
 * Registers browser metadata for the DERVUTILOBJECT key through
 * ODFFormUtilModelAnalysisBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines DerivativeUtil Specific objects.
	/// </summary>
	public static class DerivativeUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilModelAnalysisBrowserMetadata.Register(catalog, "DERVUTILOBJECT");
		}
	}
}
