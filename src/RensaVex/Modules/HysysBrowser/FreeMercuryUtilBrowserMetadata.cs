/*
 * Registers browser metadata for the MERCURYUTILOBJECT key through
 * ODFFormUtilStreamAnalysisBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines FreeMercuryUtil Specific objects.
	/// </summary>
	public static class FreeMercuryUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilStreamAnalysisBrowserMetadata.Register(catalog, "MERCURYUTILOBJECT");
		}
	}
}
