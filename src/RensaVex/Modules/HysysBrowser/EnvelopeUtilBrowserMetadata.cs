/*
 * Registers browser metadata for the ENVELOPEUTILITYOBJECT key through
 * ODFFormUtilStreamAnalysisBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines EnvelopeUtil Specific objects.
	/// </summary>
	public static class EnvelopeUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilStreamAnalysisBrowserMetadata.Register(catalog, "ENVELOPEUTILITYOBJECT");
		}
	}
}
