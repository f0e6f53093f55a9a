
/*
 * Registers browser metadata for the HEATEROPOBJECT type through the shared unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class HeaterBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "HEATEROPOBJECT");
        }
    }
}
