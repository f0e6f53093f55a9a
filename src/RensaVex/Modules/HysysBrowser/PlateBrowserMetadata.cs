
/*
 * Registers browser metadata for the PLATEOPOBJECT type through the shared unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class PlateBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "PLATEOPOBJECT");
        }
    }
}
