/*
 * Registers browser metadata for two keys, PETROLEUMASSAYOBJECT and then
 * PETASSAYTABLEUTILITYOBJECT, each by its own call to
 * ODFFormUtilStreamAnalysisBrowserMetadata.Register on the same catalog.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines <see cref="BelneLia.RensaVex.Modules.HysysBrowser.ODFStreamAnalysisUtil.OdfPetAssayTableUtil.PetAssayTableUtil"/> and <see cref="BelneLia.RensaVex.Modules.HysysBrowser.ODFStreamAnalysisUtil.OdfPetAssayTableUtil.PetroleumAssay"/> Specific objects.
	/// </summary>
	public static class PetAssayTableUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
            ODFFormUtilStreamAnalysisBrowserMetadata.Register(catalog, "PETROLEUMASSAYOBJECT");
			ODFFormUtilStreamAnalysisBrowserMetadata.Register(catalog, "PETASSAYTABLEUTILITYOBJECT");
		}
	}
}
