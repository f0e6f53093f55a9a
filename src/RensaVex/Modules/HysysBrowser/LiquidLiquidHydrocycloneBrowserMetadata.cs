/*
 * Registers the LLHYDROCYCLONEOPOBJECT type key with the catalog through the shared ODF-form
 * unit-op helper, one call.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class LiquidLiquidHydrocycloneBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "LLHYDROCYCLONEOPOBJECT");
        }
    }
}
