
/*
 * Registers browser metadata for the SRUQUENCHTOWEROBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRUQuenchTowerBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRUQUENCHTOWEROBJECT");
        }
    }
}
