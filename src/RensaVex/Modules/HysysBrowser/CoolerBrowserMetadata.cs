
/*
 * Registers browser metadata for the COOLEROPOBJECT type through the shared unit-op helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class CoolerBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "COOLEROPOBJECT");
        }
    }
}
