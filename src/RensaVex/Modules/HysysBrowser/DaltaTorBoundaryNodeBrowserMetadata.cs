
/*
 * Registers browser metadata for the AHBOUNDARYNODEOBJECT type key through the shared unit-op
 * helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class DaltaTorBoundaryNodeBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "AHBOUNDARYNODEOBJECT");
        }
    }
}
