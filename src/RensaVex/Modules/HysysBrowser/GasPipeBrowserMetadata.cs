
/*
 * Registers browser metadata for the GASPIPEOBJECT type through the shared unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class GasPipeBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "GASPIPEOBJECT");
        }
    }
}
