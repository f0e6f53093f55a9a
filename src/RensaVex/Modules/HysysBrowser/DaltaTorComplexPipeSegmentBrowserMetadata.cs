
/*
 * Registers the AHMULTIPIPESEGMENTOBJECT type key with the catalog through the shared ODF-form
 * unit-op helper, one call.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class DaltaTorComplexPipeSegmentBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "AHMULTIPIPESEGMENTOBJECT");
        }
    }
}
