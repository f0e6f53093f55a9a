
/*
 * Registers the AHPIPESEGMENTOBJECT type key with the catalog through the shared ODF-form unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class DaltaTorPipeSegmentBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "AHPIPESEGMENTOBJECT");
        }
    }
}
