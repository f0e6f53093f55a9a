/*
 * Registers browser metadata for the PETROLEUMEXPERTSGAPOBJECT key through
 * ODFFormUnitOpBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines PetroleumExpertsGap Specific objects.
	/// </summary>
	public static class PetroleumExpertsGapBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			ODFFormUnitOpBrowserMetadata.Register(catalog, "PETROLEUMEXPERTSGAPOBJECT");
		}
	}
}
