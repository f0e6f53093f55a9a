/*
 * Registers browser metadata for the PROPBALANCEUTILOBJECT key through
 * ODFFormUtilModelAnalysisBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines PropBalnUtil Specific objects.
	/// </summary>
	public static class PropBalnUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUtilModelAnalysisBrowserMetadata.Register(catalog, "PROPBALANCEUTILOBJECT");
		}
	}
}
