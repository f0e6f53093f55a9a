/*
 * Registers the HCRREACTORSECTIONOBJECT type key with the catalog through the shared ODF-form
 * unit-op helper, one call.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class HydrocrackerReactorSectionBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "HCRREACTORSECTIONOBJECT");
        }
    }
}
